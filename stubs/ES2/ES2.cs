// Stands in for Easy Save 2 (ES2): the Save/Load/LoadArray/Exists/Delete calls the game makes.
// A path "file?tag=T&encrypt=true" names tag T of the file "file" under
// Application.persistentDataPath. Each file is kept as JSON (tag -> type and value), written
// through at every Save and read afresh at every Load. The encrypt parameter is ignored, so it
// does not change which value a tag holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES2
{
	private static readonly object fileLock = new object();

	public static void Save<T>(T param, string identifier)
	{
		ES2Path path = ES2Path.Parse(identifier);
		lock (fileLock)
		{
			JsonObject file = ReadFile(path.FilePath) ?? new JsonObject();
			file[path.Tag] = Encode(param);
			WriteFile(path.FilePath, file);
		}
	}

	public static T Load<T>(string identifier)
	{
		JsonObject entry = ReadEntry(identifier);
		return (T)ConvertScalar(entry["value"], typeof(T));
	}

	public static T[] LoadArray<T>(string identifier)
	{
		JsonObject entry = ReadEntry(identifier);
		JsonNode value = entry["value"];
		if (value is JsonArray array)
		{
			T[] result = new T[array.Count];
			for (int i = 0; i < array.Count; i++)
			{
				result[i] = (T)ConvertScalar(array[i], typeof(T));
			}
			return result;
		}
		if (value == null)
		{
			return null;
		}
		// A single value loaded as an array becomes an array of one.
		return new T[] { (T)ConvertScalar(value, typeof(T)) };
	}

	/// <summary>
	/// With a tag, whether that tag is in the file; without one, whether the file exists.
	/// </summary>
	public static bool Exists(string identifier)
	{
		ES2Path path = ES2Path.Parse(identifier);
		lock (fileLock)
		{
			if (!path.HasTag)
			{
				return File.Exists(path.FilePath);
			}
			JsonObject file = ReadFile(path.FilePath);
			return file != null && file.ContainsKey(path.Tag);
		}
	}

	/// <summary>
	/// With a tag, removes that tag from the file; without one, deletes the whole file.
	/// </summary>
	public static void Delete(string identifier)
	{
		ES2Path path = ES2Path.Parse(identifier);
		lock (fileLock)
		{
			if (!path.HasTag)
			{
				if (File.Exists(path.FilePath))
				{
					File.Delete(path.FilePath);
				}
				return;
			}
			JsonObject file = ReadFile(path.FilePath);
			if (file != null && file.Remove(path.Tag))
			{
				WriteFile(path.FilePath, file);
			}
		}
	}

	private static JsonObject ReadEntry(string identifier)
	{
		ES2Path path = ES2Path.Parse(identifier);
		JsonObject file;
		lock (fileLock)
		{
			file = ReadFile(path.FilePath);
		}
		if (file == null)
		{
			throw new FileNotFoundException("ES2: no file at " + path.FilePath, path.FilePath);
		}
		JsonObject entry = file[path.Tag] as JsonObject;
		if (entry == null)
		{
			throw new KeyNotFoundException("ES2: no tag \"" + path.Tag + "\" in " + path.FilePath);
		}
		return entry;
	}

	private static JsonObject ReadFile(string filePath)
	{
		if (!File.Exists(filePath))
		{
			return null;
		}
		string text = File.ReadAllText(filePath, Encoding.UTF8);
		if (text.Trim().Length == 0)
		{
			return null;
		}
		return JsonNode.Parse(text) as JsonObject;
	}

	private static void WriteFile(string filePath, JsonObject file)
	{
		string dir = Path.GetDirectoryName(filePath);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		string tmp = filePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
		File.WriteAllText(tmp, file.ToJsonString(new JsonSerializerOptions { WriteIndented = true }), new UTF8Encoding(false));
		File.Move(tmp, filePath, true);
	}

	private static JsonObject Encode(object value)
	{
		JsonObject entry = new JsonObject();
		if (value == null)
		{
			entry["type"] = "null";
			entry["value"] = null;
			return entry;
		}
		Type type = value.GetType();
		entry["type"] = TypeName(type);
		if (type.IsArray)
		{
			JsonArray array = new JsonArray();
			foreach (object item in (Array)value)
			{
				array.Add(EncodeScalar(item));
			}
			entry["value"] = array;
		}
		else
		{
			entry["value"] = EncodeScalar(value);
		}
		return entry;
	}

	private static string TypeName(Type type)
	{
		if (type.IsArray)
		{
			return TypeName(type.GetElementType()) + "[]";
		}
		if (type == typeof(int)) return "int";
		if (type == typeof(float)) return "float";
		if (type == typeof(bool)) return "bool";
		if (type == typeof(string)) return "string";
		if (type == typeof(long)) return "long";
		if (type == typeof(double)) return "double";
		return type.FullName;
	}

	private static JsonNode EncodeScalar(object value)
	{
		switch (value)
		{
			case null: return null;
			case string s: return JsonValue.Create(s);
			case bool b: return JsonValue.Create(b);
			case int i: return JsonValue.Create(i);
			case long l: return JsonValue.Create(l);
			case float f: return JsonValue.Create(f);
			case double d: return JsonValue.Create(d);
			case Enum e: return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
			default:
				if (value is IConvertible)
				{
					return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				}
				return JsonValue.Create(value.ToString());
		}
	}

	/// <summary>
	/// Converts a stored value to the type asked for: numbers to any number type, numbers and
	/// bools into each other (non-zero is true), strings parsed (invariant culture), anything to
	/// its text for string.
	/// </summary>
	private static object ConvertScalar(JsonNode node, Type target)
	{
		if (node == null)
		{
			if (target == typeof(string) || !target.IsValueType)
			{
				return null;
			}
			return Activator.CreateInstance(target);
		}
		JsonElement el = JsonSerializer.SerializeToElement(node);
		if (target == typeof(string))
		{
			switch (el.ValueKind)
			{
				case JsonValueKind.String: return el.GetString();
				case JsonValueKind.True: return "True";
				case JsonValueKind.False: return "False";
				default: return el.GetRawText();
			}
		}
		if (target == typeof(bool))
		{
			switch (el.ValueKind)
			{
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number: return el.GetDouble() != 0;
				case JsonValueKind.String:
					string s = el.GetString();
					bool b;
					if (bool.TryParse(s, out b)) return b;
					double n;
					if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) return n != 0;
					return false;
				default: return false;
			}
		}
		Type numeric = target.IsEnum ? Enum.GetUnderlyingType(target) : target;
		double number;
		switch (el.ValueKind)
		{
			case JsonValueKind.Number:
				if (numeric == typeof(float)) return el.GetSingle();
				if (numeric == typeof(long) && el.TryGetInt64(out long asLong))
				{
					return target.IsEnum ? Enum.ToObject(target, asLong) : asLong;
				}
				number = el.GetDouble();
				break;
			case JsonValueKind.True: number = 1; break;
			case JsonValueKind.False: number = 0; break;
			case JsonValueKind.String:
				if (!double.TryParse(el.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					number = 0;
				}
				break;
			default: number = 0; break;
		}
		if (numeric == typeof(int) || numeric == typeof(long) || numeric == typeof(short) || numeric == typeof(byte))
		{
			// Whole-number types take the value rounded toward zero, as a cast does.
			number = Math.Truncate(number);
		}
		object converted = Convert.ChangeType(number, numeric, CultureInfo.InvariantCulture);
		return target.IsEnum ? Enum.ToObject(target, converted) : converted;
	}

	private struct ES2Path
	{
		public string FilePath;
		public string Tag;
		public bool HasTag;

		public static ES2Path Parse(string identifier)
		{
			if (identifier == null)
			{
				throw new ArgumentNullException("identifier");
			}
			string file = identifier;
			string tag = null;
			int q = identifier.IndexOf('?');
			if (q >= 0)
			{
				file = identifier.Substring(0, q);
				foreach (string part in identifier.Substring(q + 1).Split('&'))
				{
					int eq = part.IndexOf('=');
					string key = eq >= 0 ? part.Substring(0, eq) : part;
					string value = eq >= 0 ? part.Substring(eq + 1) : string.Empty;
					if (key == "tag")
					{
						tag = Uri.UnescapeDataString(value);
					}
				}
			}
			ES2Path path = new ES2Path();
			path.FilePath = Path.IsPathRooted(file) ? file : Path.Combine(UnityEngine.Application.persistentDataPath, file);
			path.HasTag = tag != null;
			// A file saved without a tag keeps its single value under the empty tag.
			path.Tag = tag ?? string.Empty;
			return path;
		}
	}
}
