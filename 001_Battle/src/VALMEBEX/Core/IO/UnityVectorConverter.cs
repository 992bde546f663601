/*
 * Lets Json.NET write Vector2 and Vector3, plain or nullable, as flat objects of float components
 * and read them back, choosing two or three components from the requested type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace VALMEBEX.Core.IO
{
	/// <summary>
	/// Writes Unity vectors as their components only ({"x":1,"y":2}); the engine types carry
	/// computed properties (normalized, magnitude) that would otherwise be written and loop.
	/// </summary>
	public class UnityVectorConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector2) || objectType == typeof(Vector3)
				|| objectType == typeof(Vector2?) || objectType == typeof(Vector3?);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// A boxed Vector3? that holds a value boxes as a plain Vector3, so this test covers it
			// too; any other value is cast to Vector2.
			if (value is Vector3)
			{
				var v = (Vector3)value;
				writer.WritePropertyName("x"); writer.WriteValue(v.x);
				writer.WritePropertyName("y"); writer.WriteValue(v.y);
				writer.WritePropertyName("z"); writer.WriteValue(v.z);
			}
			else
			{
				var v = (Vector2)value;
				writer.WritePropertyName("x"); writer.WriteValue(v.x);
				writer.WritePropertyName("y"); writer.WriteValue(v.y);
			}
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return objectType == typeof(Vector2) || objectType == typeof(Vector3) ? Activator.CreateInstance(objectType) : null;

			var o = JObject.Load(reader);
			// Each component defaults to 0 when it is missing or null, so {"x":1} read as a
			// Vector3 becomes (1, 0, 0); extra properties are ignored.
			float x = o.Value<float?>("x") ?? 0f;
			float y = o.Value<float?>("y") ?? 0f;
			if (objectType == typeof(Vector3) || objectType == typeof(Vector3?))
				return new Vector3(x, y, o.Value<float?>("z") ?? 0f);
			return new Vector2(x, y);
		}
	}
}
