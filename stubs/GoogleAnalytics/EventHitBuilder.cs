// Stands in for the Google Analytics V4 plug-in's event hit: holds the fields the game sets.
using System.Collections.Generic;

public class EventHitBuilder
{
	public string category = string.Empty;
	public string action = string.Empty;
	public string label = string.Empty;
	public long value;
	public SortedDictionary<int, string> customDimensions = new SortedDictionary<int, string>();

	public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
	public EventHitBuilder SetCustomDimension(int index, string value) { customDimensions[index] = value; return this; }

	public override string ToString()
	{
		string text = "event " + category + "/" + action + "/" + label + " value=" + value;
		foreach (var dimension in customDimensions)
			text += " cd" + dimension.Key + "=" + dimension.Value;
		return text;
	}
}
