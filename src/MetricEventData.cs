using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One analytics event: its name, the types it is filed under (primary, then secondary and tertiary
/// when given), an optional number, and extra data by key.
/// </summary>
public class MetricEventData {
	public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data)
		: this(event_name, primary_type, null, additional_data) {
	}

	public MetricEventData(string event_name, string primary_type, string secondary_type = null, Dictionary<string, string> additional_data = null) {
		EventName = event_name;
		PrimaryType = primary_type;
		SecondaryType = secondary_type;
		AdditionalData = additional_data;
	}

	public string EventName { get; private set; }
	public string PrimaryType { get; private set; }
	public string SecondaryType { get; private set; }
	public string TertiaryType { get; set; }
	public Dictionary<string, string> AdditionalData { get; private set; }

	/// <summary>The event's number, when it has one.</summary>
	public double? EventValue { get; set; }

	public bool HasEventValue { get { return EventValue.HasValue; } }

	public string ValueToString {
		get { return HasEventValue ? EventValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty; }
	}
}
