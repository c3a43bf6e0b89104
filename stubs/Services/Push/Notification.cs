// Stand-in for the local-notifications plugin's notification component: what the device shows
// (name, fire time, texts, custom data) and the call made when the player opens it.
using System;
using System.Collections;
using UnityEngine;

public abstract class Notification : MonoBehaviour {
	public abstract string Name { get; }
	public abstract DateTime FireTime { get; }
	public abstract string AlertActionText { get; }
	public abstract string AlertBodyText { get; }
	public abstract string AlertTitleText { get; }
	public abstract string TickerText { get; }
	public abstract Hashtable CustomData { get; }
	public abstract bool Schedulable { get; }
	public abstract void process_notification(Hashtable custom_data);
}
