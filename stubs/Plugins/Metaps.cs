// Stand-in for the Metaps SDK (purchase and event analytics). Nothing is sent: what the game
// reports is kept in memory, in order.
using System.Collections.Generic;

public static class Metaps
{
	private static readonly List<string> sEvents = new List<string>();

	/// <summary>Every report as "purchase:&lt;item&gt;:&lt;price&gt;" or "event:&lt;category&gt;:&lt;name&gt;".</summary>
	public static IList<string> Reports { get { return sEvents; } }

	public static void TrackPurchase(string itemId, double price)
	{
		sEvents.Add("purchase:" + itemId + ":" + price.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static void TrackEvent(string category, string name)
	{
		sEvents.Add("event:" + category + ":" + name);
	}
}
