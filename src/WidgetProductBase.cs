using UnityEngine;

/// <summary>
/// One product on offer in a popup: what it gives and what it costs, and the button that buys
/// it. Given no product, it hides.
/// </summary>
public abstract class WidgetProductBase : MonoBehaviour
{
	[SerializeField] protected UILabel m_label_amount;
	[SerializeField] protected UILabel m_label_price;

	public ProductBase Data { get; private set; }

	public virtual void populate(ProductBase product)
	{
		Data = product;
		NGUITools.SetActive(gameObject, product != null);
	}

	public abstract void on_purchase_click();
}
