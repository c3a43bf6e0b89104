using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one store offer grants. Its actions are given as data, "ActionName:value" each (for example
/// "CurrencyPremium:100"): on Awake each becomes the IAPOfferAction component whose
/// IAPOfferActionName is ActionName, initialized with the value. An action that is unknown or refuses
/// its value is left out (and reported).
/// </summary>
public class IAPOffer : MonoBehaviour {
	[SerializeField] private string m_name;
	[SerializeField] private string[] m_actions;

	private List<IAPOfferAction> m_offer_actions = new List<IAPOfferAction>();

	public string Name { get { return m_name; } }

	private void Awake() {
		foreach (string action in m_actions) {
			int separator = action.IndexOf(':');
			string action_name = separator < 0 ? action : action.Substring(0, separator);
			string value = separator < 0 ? string.Empty : action.Substring(separator + 1);

			IAPOfferAction offer_action = add_action(action_name, value);
			if (offer_action != null) { m_offer_actions.Add(offer_action); }
		}
	}

	/// <summary>Grants every action of the offer, once per purchase.</summary>
	public void unlock_from_purchase() {
		m_offer_actions.ForEach(x => x.unlock_from_purchase());
	}

	/// <summary>How many consumables (gems) one purchase of the offer grants in all.</summary>
	public int get_num_consumables() {
		int result = 0;
		foreach (IAPOfferAction action in m_offer_actions) {
			IAPOfferActionConsumable consumable = action as IAPOfferActionConsumable;
			if (consumable != null) { result += consumable.get_num_consumables(); }
		}
		return result;
	}

	private IAPOfferAction add_action(string action_name, string value) {
		foreach (Type type in typeof(IAPOfferAction).Assembly.GetTypes()) {
			if (type.IsAbstract || !typeof(IAPOfferAction).IsAssignableFrom(type)) { continue; }

			IAPOfferActionNameAttribute attribute = (IAPOfferActionNameAttribute)Attribute.GetCustomAttribute(type, typeof(IAPOfferActionNameAttribute));
			if (attribute == null || attribute.Name != action_name) { continue; }

			IAPOfferAction action = (IAPOfferAction)gameObject.AddComponent(type);
			if (action.initialize(value)) { return action; }

			Destroy(action);
			return null;
		}

		Debug.LogWarning(m_name + " has an unknown offer action: " + action_name);
		return null;
	}
}
