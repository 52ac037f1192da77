// A small JSON reader for the engine stand-in's data assets: objects, arrays, strings, numbers, true/false/null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// MiniJSON's stand-in reads with this reader too.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugins")]

namespace UnityEngine
{
	internal sealed class JsonReader
	{
		readonly string text;
		int pos;

		public JsonReader(string text)
		{
			this.text = text;
		}

		public object ReadDocument()
		{
			object value = ReadValue();
			SkipSpace();
			if (pos < text.Length)
			{
				throw Error("unexpected text after the value");
			}
			return value;
		}

		Exception Error(string message)
		{
			return new FormatException(message + " at " + pos);
		}

		void SkipSpace()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
			{
				pos++;
			}
		}

		object ReadValue()
		{
			SkipSpace();
			if (pos >= text.Length)
			{
				throw Error("unexpected end");
			}
			char c = text[pos];
			switch (c)
			{
				case '{':
					return ReadObject();
				case '[':
					return ReadArray();
				case '"':
					return ReadString();
				case 't':
					Expect("true");
					return true;
				case 'f':
					Expect("false");
					return false;
				case 'n':
					Expect("null");
					return null;
				default:
					return ReadNumber();
			}
		}

		void Expect(string word)
		{
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
			{
				throw Error("expected " + word);
			}
			pos += word.Length;
		}

		Dictionary<string, object> ReadObject()
		{
			Dictionary<string, object> obj = new Dictionary<string, object>();
			pos++;
			SkipSpace();
			if (pos < text.Length && text[pos] == '}')
			{
				pos++;
				return obj;
			}
			while (true)
			{
				SkipSpace();
				if (pos >= text.Length || text[pos] != '"')
				{
					throw Error("expected a key");
				}
				string key = ReadString();
				SkipSpace();
				if (pos >= text.Length || text[pos] != ':')
				{
					throw Error("expected ':'");
				}
				pos++;
				obj[key] = ReadValue();
				SkipSpace();
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				if (pos < text.Length && text[pos] == '}')
				{
					pos++;
					return obj;
				}
				throw Error("expected ',' or '}'");
			}
		}

		List<object> ReadArray()
		{
			List<object> list = new List<object>();
			pos++;
			SkipSpace();
			if (pos < text.Length && text[pos] == ']')
			{
				pos++;
				return list;
			}
			while (true)
			{
				list.Add(ReadValue());
				SkipSpace();
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				if (pos < text.Length && text[pos] == ']')
				{
					pos++;
					return list;
				}
				throw Error("expected ',' or ']'");
			}
		}

		string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (true)
			{
				if (pos >= text.Length)
				{
					throw Error("unterminated string");
				}
				char c = text[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length)
				{
					throw Error("unterminated string");
				}
				char e = text[pos++];
				switch (e)
				{
					case '"': case '\\': case '/': sb.Append(e); break;
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > text.Length)
						{
							throw Error("bad \\u escape");
						}
						sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						pos += 4;
						break;
					default: throw Error("bad escape \\" + e);
				}
			}
		}

		object ReadNumber()
		{
			int start = pos;
			while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
			{
				pos++;
			}
			string s = text.Substring(start, pos - start);
			if (s.Length == 0)
			{
				throw Error("unexpected character '" + text[start] + "'");
			}
			long l;
			if (s.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
