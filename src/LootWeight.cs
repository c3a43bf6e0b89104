/*
 * Exposes a serialized integer weight through Value, which a subclass can override to supply a
 * different weight.
 */
using UnityEngine;

public class LootWeight : MonoBehaviour {
	[SerializeField] private int m_weight;

	/*===========================================================================
    PUBLIC API
    ===========================================================================*/
	public virtual int Value {
		get { return m_weight; }
	}

	public void setup(LootBase loot) {
	}
}
