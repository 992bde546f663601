// Stand-in for SimpleJSON, the JSON reader that the NPA SDK hands its results in; it reads through Newtonsoft.Json.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a JSON document. A missing key or index gives a node that equals null, reads as an
	/// empty Value and 0, and casts to a null string.
	/// </summary>
	public class JSONNode
	{
		internal readonly JToken token;

		internal JSONNode(JToken token)
		{
			this.token = token;
		}

		internal static JSONNode Wrap(JToken token)
		{
			return token is JArray ? new JSONArray((JArray)token) : new JSONNode(token);
		}

		public static JSONNode Parse(string json)
		{
			return Wrap(JToken.Parse(json));
		}

		private bool IsMissing
		{
			get { return token == null || token.Type == JTokenType.Null; }
		}

		public JSONNode this[string key]
		{
			get
			{
				JObject obj = token as JObject;
				return Wrap(obj != null ? obj[key] : null);
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				JArray array = token as JArray;
				return Wrap(array != null && index >= 0 && index < array.Count ? array[index] : null);
			}
		}

		public string Value
		{
			get
			{
				if (IsMissing)
				{
					return string.Empty;
				}
				return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
			}
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public long AsLong
		{
			get
			{
				long value;
				return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (long)AsDouble;
			}
		}

		private double AsDouble
		{
			get
			{
				double value;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
			}
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public override string ToString()
		{
			return IsMissing ? string.Empty : token.ToString(Formatting.None);
		}

		public static implicit operator string(JSONNode node)
		{
			return ((object)node == null || node.IsMissing) ? null : node.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = (object)a == null || a.IsMissing;
			JSONNode other = b as JSONNode;
			bool bNull = b == null || ((object)other != null && other.IsMissing);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return (object)other != null && JToken.DeepEquals(a.token, other.token);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return IsMissing ? 0 : token.ToString(Formatting.None).GetHashCode();
		}
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JArray array) : base(array)
		{
		}

		public int Count
		{
			get { return ((JArray)token).Count; }
		}
	}
}
