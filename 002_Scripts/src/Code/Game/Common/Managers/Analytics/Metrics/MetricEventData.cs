/*
 * Immutable description of one metrics event: a required name, three type strings, a copy of extra
 * key/value data and at most one value that is an int, a double or a string. Each public
 * constructor fills the missing parts with empty strings or nulls and ends in the private
 * constructor, which checks the arguments and writes the value's text into AdditionalData under
 * Metrics.VALUE. CompareTo orders events by name and types only, and ToString prints them with an
 * optional indent.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event data to be tracked by metrics.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Name={EventName}, Primary={PrimaryType}, Secondary={SecondaryType}, Tertiary={TertiaryType}, Value={ValueToString}")]
public class MetricEventData : IComparable {
  /// <summary>
  /// Empty types, no additional data and no value.
  /// </summary>
  public MetricEventData(string event_name) : this(event_name, (Dictionary<string, string>)null) {}

  public MetricEventData(string event_name, Dictionary<string, string> additional_data) : this(event_name, System.String.Empty, additional_data) {}

  public MetricEventData(string event_name, Dictionary<string, string> additional_data, int event_value) : this(event_name, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, Dictionary<string, string> additional_data, double event_value) : this(event_name, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, Dictionary<string, string> additional_data, string event_value) : this(event_name, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data) : this(event_name, primary_type, System.String.Empty, additional_data) {}

  public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data, int event_value) : this(event_name, primary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data, double event_value) : this(event_name, primary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data, string event_value) : this(event_name, primary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data) : this(event_name, primary_type, secondary_type, System.String.Empty, additional_data) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data, int event_value) : this(event_name, primary_type, secondary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data, double event_value) : this(event_name, primary_type, secondary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data, string event_value) : this(event_name, primary_type, secondary_type, System.String.Empty, additional_data, event_value) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data) : this(event_name, primary_type, secondary_type, tertiary_type, additional_data, null, null, null) {}

  /// <summary>
  /// The cast selects the int slot of the private constructor; because each public constructor
  /// fills at most one slot, at most one of ValueInt, ValueDouble and ValueString is set.
  /// </summary>
  public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data, int event_value) : this(event_name, primary_type, secondary_type, tertiary_type, additional_data, (int?)event_value, null, null) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data, double event_value) : this(event_name, primary_type, secondary_type, tertiary_type, additional_data, null, (double?)event_value, null) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data, string event_value) : this(event_name, primary_type, secondary_type, tertiary_type, additional_data, null, null, event_value) {}

  /// <summary>
  /// The cast is needed because a bare null fits both the string tertiary_type overload and the
  /// dictionary overload; it picks the dictionary one, leaving the tertiary type empty.
  /// </summary>
  public MetricEventData(string event_name, string primary_type, string secondary_type) : this(event_name, primary_type, secondary_type, (Dictionary<string, string>)null) {}

  public MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type) : this(event_name, primary_type, secondary_type, tertiary_type, (Dictionary<string, string>)null) {}

  private MetricEventData(string event_name, string primary_type, string secondary_type, string tertiary_type, Dictionary<string, string> additional_data, int? int_value, double? double_value, string string_value) {
    // Only the name may not be empty; the three types may be empty but not null, which the shorter
    // constructors ensure by passing String.Empty.
    if (String.IsNullOrEmpty(event_name)) {
      throw new ArgumentException("event_name cannot be null or empty", "event_name");
    }

    if (primary_type == null) {
      throw new ArgumentNullException("primary_type");
    }

    if (secondary_type == null) {
      throw new ArgumentNullException("secondary_type");
    }

    if (tertiary_type == null) {
      throw new ArgumentNullException("tertiary_type");
    }

    EventName = event_name;
    PrimaryType = primary_type;
    SecondaryType = secondary_type;
    TertiaryType = tertiary_type;

    // The dictionary is copied, so the Metrics.VALUE entry added below never changes the caller's
    // dictionary, and later caller changes do not affect this event.
    if (additional_data != null && additional_data.Count > 0) {
      AdditionalData = new Dictionary<string, string>(additional_data);
    } else {
      AdditionalData = new Dictionary<string, string>();
    }

    ValueInt = int_value;
    ValueDouble = double_value;
    ValueString = string_value;

    string value = ValueToString;
    if (value != null) {
      // An event value replaces any caller entry under the same key. For example, an int value of
      // 5 gives AdditionalData["Value"] = "5".
      AdditionalData[Metrics.VALUE] = value;
    }
  }

  /// <summary>
  /// Gets the name of the event.
  /// </summary>
  /// <value>The name of the event.</value>
  public string EventName { get; private set; }

  /// <summary>
  /// Gets the primary type of the event.
  /// </summary>
  /// <value>The type of the event.</value>
  public string PrimaryType { get; private set; }

  /// <summary>
  /// Gets the second type of the event.
  /// </summary>
  /// <value>The secondary type of the event.</value>
  public string SecondaryType { get; private set; }

  /// <summary>
  /// Gets the third type of the event.
  /// </summary>
  /// <value>The third type of the event.</value>
  public string TertiaryType { get; private set; }

  /// <summary>
  /// Gets the additional data of the event.
  /// </summary>
  /// <value>The additional data of the event.</value>
  public Dictionary<string, string> AdditionalData { get; private set; }

  public int? ValueInt { get; private set; }
  public double? ValueDouble { get; private set; }
  public string ValueString { get; private set; }

  /// <summary>
  /// These flags and ValueToString are derived from the three nullable values, which only the
  /// constructor sets.
  /// </summary>
  public bool IsValueInt {
    get { return ValueInt != null; }
  }

  public bool IsValueDouble {
    get { return ValueDouble != null; }
  }

  public bool IsValueString {
    get { return ValueString != null; }
  }

  public bool HasEventValue {
    get { return IsValueInt || IsValueDouble || IsValueString; }
  }

  /// <summary>
  /// Checks int, then double, then string, and returns null when there is no value; the constructor
  /// relies on that null to skip the Metrics.VALUE entry.
  /// </summary>
  public string ValueToString {
    get {
      if (IsValueInt) {
        return ValueInt.ToString();
      } else if (IsValueDouble) {
        return ValueDouble.ToString();
      } else if (IsValueString) {
        return ValueString;
      } else {
        return null;
      }
    }
  }

	#region IComparable implementation
	/// <summary>
	/// The value and the additional data play no part in the order, so two events that differ only
	/// in those compare as 0. A null or a non-MetricEventData argument counts as smaller.
	/// </summary>
	public int CompareTo(object obj) {
		if (obj == null) {
      return 1;
    }

    MetricEventData event_data = obj as MetricEventData;
    if (event_data == null) {
      return 1;
    }

		// Each later field breaks ties only when every earlier one is equal; for example,
		// "Buy"/"Gem" sorts before "Buy"/"Gold" because the names match and the primary types
		// decide.
		int result = EventName.CompareTo(event_data.EventName);
		if (result == 0) {
			result = PrimaryType.CompareTo(event_data.PrimaryType);
		}
		if (result == 0) {
			result = SecondaryType.CompareTo(event_data.SecondaryType);
		}
		if (result == 0) {
			result = TertiaryType.CompareTo(event_data.TertiaryType);
		}

		return result;
	}
  #endregion

  public override string ToString() {
    return ToString(null);
  }

  /// <summary>
  /// A null padding formats as an empty string, so ToString() gives the same lines without an
  /// indent.
  /// </summary>
  public string ToString(string padding) {
    string value = this.ValueInt != null ? this.ValueInt.ToString() :
      this.ValueDouble != null ? this.ValueDouble.ToString() :
        this.ValueString != null ? this.ValueString :
          "(none)";

    // An event with a value always has the Metrics.VALUE entry, so "(none)" appears only for
    // events with no value and no extra data.
    string additional_data = this.AdditionalData != null && this.AdditionalData.Count > 0 ? Metrics.object_to_formatted_json_string(this.AdditionalData, padding) : "(none)";

    string str = string.Format("{0}Name: {1}\n", padding, this.EventName);
    str += string.Format("{0}Primary Type: {1}\n", padding, this.PrimaryType);
    str += string.Format("{0}Secondary Type: {1}\n", padding, this.SecondaryType);
    str += string.Format("{0}Tertiary Type: {1}\n", padding, this.TertiaryType);
    str += string.Format("{0}Value: {1}\n", padding, value);
    str += string.Format("{0}Additional Data: {1}\n", padding, additional_data);
    return str;
  }
}
