// Stand-in for NGUI's EventDelegate: a callback set up in a prefab as a target behaviour and the
// name of its method without arguments.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	/// <summary>Calls the method on its target, if the target is still there.</summary>
	public void Execute() {
		if (target == null || string.IsNullOrEmpty(methodName)) { return; }
		Engine.call(target, methodName, null);
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) { return; }
		foreach (EventDelegate d in list.ToArray()) { d?.Execute(); }
	}
}
