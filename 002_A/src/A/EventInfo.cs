/*
 * Holds an event's case string, start and end ints, title and a raw Newtonsoft JObject payload;
 * Data stays untyped, so code reading it must look up keys and handle missing ones itself.
 */
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class EventInfo
	{
		#region Property
		private string eventCase;
		private int start;
		private int end;
		private string title;
		private Newtonsoft.Json.Linq.JObject data;

		public EventInfo()
		{
		}

		public string EventCase {
			get {
				return eventCase;
			}
			set {
				eventCase = value;
			}
		}

		public int Start {
			get {
				return start;
			}
			set {
				start = value;
			}
		}

		public int End {
			get {
				return end;
			}
			set {
				end = value;
			}
		}

		public string Title {
			get {
				return title;
			}
			set {
				title = value;
			}
		}

		public Newtonsoft.Json.Linq.JObject Data {
			get {
				return data;
			}
			set {
				data = value;
			}
		}

		#endregion
	}
}
