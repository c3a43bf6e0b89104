using System;

/// <summary>The name by which an offer's data names this kind of IAPOfferAction.</summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class IAPOfferActionNameAttribute : Attribute {
	public IAPOfferActionNameAttribute(string name) {
		Name = name;
	}

	public string Name { get; private set; }
}
