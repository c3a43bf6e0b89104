// Stand-in for the billing library's sale: a store sale the library reports as active.
public interface IIAPSale {
}
