// Stand-in for the rest of the Adjust Unity SDK (com.adjust.sdk; IAdjust and its enums are in 002_A/src/com/adjust): events are accepted and logged.
using UnityEngine;

namespace com.adjust.sdk
{
	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			Debug.Log("Adjust trackEvent " + adjustEvent);
		}
	}

	public class AdjustEvent
	{
		private readonly string eventToken;
		private double revenue;
		private string currency;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public override string ToString()
		{
			return currency == null ? eventToken : eventToken + " (" + revenue + " " + currency + ")";
		}
	}

	public class AdjustConfig
	{
	}
}
