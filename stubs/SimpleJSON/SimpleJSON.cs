// Stands in for SimpleJSON (the JSONClass-era version): JSON.Parse and the JSONNode members the
// game reads, handing the parsing on to System.Text.Json and wrapping its elements.
// As in SimpleJSON, a missing key or index gives a node that equals null, whose Value is ""
// and whose AsInt/AsFloat/AsBool are 0/0/false, and whose string conversion is null; a JSON null
// reads as the text "null".
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>
		/// Returns a JSONClass or JSONArray, or null for empty or malformed text and for text
		/// whose top level is not an object or array.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON) || aJSON.Trim().Length == 0)
			{
				return null;
			}
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			options.CommentHandling = JsonCommentHandling.Skip;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
				{
					JsonElement root = doc.RootElement.Clone();
					if (root.ValueKind == JsonValueKind.Object || root.ValueKind == JsonValueKind.Array)
					{
						return JSONNode.Wrap(root);
					}
					return null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		internal JSONNode() {}

		internal static JSONNode Wrap(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object: return new JSONClass(element);
				case JsonValueKind.Array: return new JSONArray(element);
				default: return new JSONData(element);
			}
		}

		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(); }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return string.Empty; }
		}

		public virtual int AsInt
		{
			get
			{
				string v = Value;
				int i;
				if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				{
					return i;
				}
				double d;
				if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
					&& d >= int.MinValue && d <= int.MaxValue)
				{
					return (int)d;
				}
				return 0;
			}
		}

		public virtual float AsFloat
		{
			get
			{
				float f;
				if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				{
					return f;
				}
				return 0f;
			}
		}

		public virtual bool AsBool
		{
			get
			{
				string v = Value;
				bool b;
				if (bool.TryParse(v, out b))
				{
					return b;
				}
				double d;
				if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return d != 0;
				}
				return !string.IsNullOrEmpty(v);
			}
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator)
			{
				return true;
			}
			return ReferenceEquals(a, b);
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
			return base.GetHashCode();
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly JsonElement element;

		internal JSONClass(JsonElement element)
		{
			this.element = element;
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode found = null;
				// The last of repeated keys wins, as SimpleJSON's parser leaves it.
				foreach (JsonProperty p in element.EnumerateObject())
				{
					if (p.Name == aKey)
					{
						found = Wrap(p.Value);
					}
				}
				return found ?? new JSONLazyCreator();
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				int i = 0;
				foreach (JsonProperty p in element.EnumerateObject())
				{
					if (i++ == aIndex)
					{
						return Wrap(p.Value);
					}
				}
				return new JSONLazyCreator();
			}
		}

		public override int Count
		{
			get
			{
				int n = 0;
				foreach (JsonProperty p in element.EnumerateObject())
				{
					n++;
				}
				return n;
			}
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly JsonElement element;

		internal JSONArray(JsonElement element)
		{
			this.element = element;
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= element.GetArrayLength())
				{
					return new JSONLazyCreator();
				}
				return Wrap(element[aIndex]);
			}
		}

		public override int Count
		{
			get { return element.GetArrayLength(); }
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}

	public class JSONData : JSONNode
	{
		private readonly string value;

		internal JSONData(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.String: value = element.GetString(); break;
				case JsonValueKind.True: value = "true"; break;
				case JsonValueKind.False: value = "false"; break;
				case JsonValueKind.Null: value = "null"; break;
				default: value = element.GetRawText(); break;
			}
		}

		public override string Value
		{
			get { return value; }
		}

		public override string ToString()
		{
			return value;
		}
	}

	/// <summary>
	/// What a missing key or index gives: it equals null and reads as empty, and indexing it
	/// again gives another missing node.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		public override string ToString()
		{
			return string.Empty;
		}
	}
}
