// Stand-in for MiniJSON: a small JSON reader and writer over plain collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	/// <summary>
	/// Deserialize gives objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
	/// integers as long, other numbers as double, and bool, string or null; it returns null for
	/// text that is not JSON. Serialize writes dictionaries, lists, strings, bools and numbers,
	/// and any other value as its string.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			return JsonReader.Read(json);
		}

		public static string Serialize(object obj)
		{
			var builder = new StringBuilder();
			JsonWriter.Write(obj, builder);
			return builder.ToString();
		}
	}

	internal sealed class JsonReader
	{
		string text;
		int index;

		sealed class FormatError : Exception
		{
		}

		JsonReader(string text)
		{
			this.text = text;
		}

		public static object Read(string text)
		{
			var reader = new JsonReader(text);
			try
			{
				var value = reader.ReadValue();
				reader.SkipSpace();
				if (reader.index != text.Length)
				{
					return null;
				}
				return value;
			}
			catch (FormatError)
			{
				return null;
			}
		}

		void SkipSpace()
		{
			while (index < text.Length && char.IsWhiteSpace(text[index]))
			{
				index++;
			}
		}

		char Peek()
		{
			if (index >= text.Length)
			{
				throw new FormatError();
			}
			return text[index];
		}

		void Expect(char c)
		{
			if (Peek() != c)
			{
				throw new FormatError();
			}
			index++;
		}

		object ReadValue()
		{
			SkipSpace();
			char c = Peek();
			switch (c)
			{
				case '{':
					return ReadObject();
				case '[':
					return ReadArray();
				case '"':
					return ReadString();
				case 't':
					ReadWord("true");
					return true;
				case 'f':
					ReadWord("false");
					return false;
				case 'n':
					ReadWord("null");
					return null;
			}
			if (c == '-' || (c >= '0' && c <= '9'))
			{
				return ReadNumber();
			}
			throw new FormatError();
		}

		void ReadWord(string word)
		{
			if (string.CompareOrdinal(text, index, word, 0, word.Length) != 0)
			{
				throw new FormatError();
			}
			index += word.Length;
		}

		Dictionary<string, object> ReadObject()
		{
			var result = new Dictionary<string, object>();
			Expect('{');
			SkipSpace();
			if (Peek() == '}')
			{
				index++;
				return result;
			}
			while (true)
			{
				SkipSpace();
				string key = ReadString();
				SkipSpace();
				Expect(':');
				// A repeated key keeps its last value.
				result[key] = ReadValue();
				SkipSpace();
				char c = Peek();
				index++;
				if (c == '}')
				{
					return result;
				}
				if (c != ',')
				{
					throw new FormatError();
				}
			}
		}

		List<object> ReadArray()
		{
			var result = new List<object>();
			Expect('[');
			SkipSpace();
			if (Peek() == ']')
			{
				index++;
				return result;
			}
			while (true)
			{
				result.Add(ReadValue());
				SkipSpace();
				char c = Peek();
				index++;
				if (c == ']')
				{
					return result;
				}
				if (c != ',')
				{
					throw new FormatError();
				}
			}
		}

		string ReadString()
		{
			Expect('"');
			var builder = new StringBuilder();
			while (true)
			{
				char c = Peek();
				index++;
				if (c == '"')
				{
					return builder.ToString();
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				c = Peek();
				index++;
				switch (c)
				{
					case '"': builder.Append('"'); break;
					case '\\': builder.Append('\\'); break;
					case '/': builder.Append('/'); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						if (index + 4 > text.Length)
						{
							throw new FormatError();
						}
						int code;
						if (!int.TryParse(text.Substring(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw new FormatError();
						}
						builder.Append((char)code);
						index += 4;
						break;
					default:
						throw new FormatError();
				}
			}
		}

		object ReadNumber()
		{
			int start = index;
			bool isInteger = true;
			while (index < text.Length)
			{
				char c = text[index];
				if (c == '.' || c == 'e' || c == 'E')
				{
					isInteger = false;
				}
				else if (!(c == '-' || c == '+' || (c >= '0' && c <= '9')))
				{
					break;
				}
				index++;
			}
			string number = text.Substring(start, index - start);
			if (isInteger)
			{
				long integer;
				if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
				{
					return integer;
				}
			}
			double real;
			if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				return real;
			}
			throw new FormatError();
		}
	}

	internal static class JsonWriter
	{
		public static void Write(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				WriteString((string)value, builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				WriteObject((IDictionary)value, builder);
			}
			else if (value is IList)
			{
				WriteArray((IList)value, builder);
			}
			else if (value is char)
			{
				WriteString(value.ToString(), builder);
			}
			else if (value is float)
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is decimal)
			{
				builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is int || value is uint || value is long || value is ulong
				|| value is short || value is ushort || value is byte || value is sbyte)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				// Enums and any other value are written as their string.
				WriteString(value.ToString(), builder);
			}
		}

		static void WriteObject(IDictionary dictionary, StringBuilder builder)
		{
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dictionary)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				WriteString(entry.Key.ToString(), builder);
				builder.Append(':');
				Write(entry.Value, builder);
			}
			builder.Append('}');
		}

		static void WriteArray(IList list, StringBuilder builder)
		{
			builder.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					builder.Append(',');
				}
				Write(list[i], builder);
			}
			builder.Append(']');
		}

		static void WriteString(string value, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u");
							builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}
	}
}
