/*
 * Pairs a resource type with a signed change amount, set from the inspector or a constructor and
 * stored in SaveSystem under two keys derived from one base key.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerResourceChangeData
{
	#region Inspector Variables
	[SerializeField]
	private PlayerResourceType m_type = PlayerResourceType.Invalid;

	[SerializeField]
	private int m_change_amount;
	#endregion

	#region Public Properties

	public PlayerResourceType PlayerResourceType { get { return m_type; } private set { m_type = value; } }

	public int ChangeAmount { get { return m_change_amount; } private set { m_change_amount = value; } }

	#endregion
	
	#region Constructor

	public PlayerResourceChangeData(string save_key)
	{
		// With no saved data the type becomes Invalid and the amount keeps its default of 0.
		load(save_key);
	}

	public PlayerResourceChangeData(PlayerResourceType resource_type, int change_amount)
	{
		PlayerResourceType = resource_type;
		ChangeAmount = change_amount;
	}
	#endregion

	#region Public Methods

	public void save(string save_key)
	{
		SaveSystem.set_enum(get_type_save_key(save_key), PlayerResourceType);
		SaveSystem.set_int(get_change_amount_save_key(save_key), ChangeAmount);
	}

	public void load(string save_key)
	{
		PlayerResourceType = SaveSystem.get_enum(get_type_save_key(save_key), PlayerResourceType.Invalid);
		ChangeAmount = SaveSystem.get_int(get_change_amount_save_key(save_key), ChangeAmount);
	}

	public string get_type_save_key(string save_key)
	{
		// Example: base key "Reward" gives "Reward::Type" here and "Reward::Amount" for the
		// amount.
		return save_key + "::Type";
	}

	public string get_change_amount_save_key(string save_key)
	{
		return save_key + "::Amount";
	}
	#endregion
}
