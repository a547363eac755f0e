using System.Globalization;
using System.IO;
using System.Text;

// Base of the JSON values (JsonClasses.cs), with the parser that builds them from a JsonBuffer.
public abstract class JsonValue
{
	public enum TYPE { OBJ, ARRAY, STRING, NUMBER, CONST }
	public enum SUBTYPE { NULL, TRUE, FALSE, ERROR, INTEGER, DOUBLE }

	public TYPE m_valueType;

	public TYPE Type() { return m_valueType; }

	public abstract void Serialize(ref string result);
	public abstract void Serialize(Stream stream, int tab = 1);
	public abstract bool Parse(JsonBuffer src);
	public abstract bool Parse(Stream stream);
	public abstract JsonValue Clone();
	public abstract string GetValue();

	public virtual bool IsNull() { return false; }
	public virtual bool IsTrue() { return false; }
	public virtual bool IsFalse() { return false; }

	public JsonObj AsObj() { return this as JsonObj; }
	public JsonArray AsArray() { return this as JsonArray; }

	public static implicit operator JsonValue(string value) { return new JsonString(value); }

	/// <summary>
	/// Reads the members after a consumed '{' up to and including its '}' into obj. Returns the
	/// member count, or -1 on a syntax error.
	/// </summary>
	public static int ParseObject(JsonBuffer src, JsonObj obj)
	{
		if (Skip(src) == '}') { src.Add(1); return 0; }
		for (int count = 1; ; count++)
		{
			string name;
			if (Skip(src) != '"' || !ReadString(src, out name) || Skip(src) != ':')
				return -1;
			src.Add(1);
			JsonValue value = ReadValue(src, name);
			if (value == null)
				return -1;
			obj.Add(name, value);
			char c = Skip(src);
			src.Add(1);
			if (c == '}')
				return count;
			if (c != ',')
				return -1;
		}
	}

	/// <summary>
	/// Reads the elements after a consumed '[' (every caller passes opened true) up to and including
	/// its ']' into arr. Returns the element count, or -1 on a syntax error, logged with the array's name.
	/// </summary>
	public static int ParseArray(JsonBuffer src, JsonArray arr, string name, bool opened)
	{
		if (Skip(src) == ']') { src.Add(1); return 0; }
		for (int count = 1; ; count++)
		{
			JsonValue value = ReadValue(src, name);
			if (value == null)
				break;
			arr.Add(value);
			char c = Skip(src);
			src.Add(1);
			if (c == ']')
				return count;
			if (c != ',')
				break;
		}
		G.Alert("JSON syntax error in array \"" + name + "\" at " + src.m_pos);
		return -1;
	}

	static char Skip(JsonBuffer src)
	{
		char c = src.CharAt(0);
		while (c == ' ' || c == '\t' || c == '\r' || c == '\n')
		{
			src.Add(1);
			c = src.CharAt(0);
		}
		return c;
	}

	static JsonValue ReadValue(JsonBuffer src, string name)
	{
		char c = Skip(src);
		if (c == '{' || c == '[')
		{
			src.Add(1);
			if (c == '[')
			{
				JsonArray arr = new JsonArray();
				return ParseArray(src, arr, name, true) < 0 ? null : arr;
			}
			JsonObj obj = new JsonObj();
			return ParseObject(src, obj) < 0 ? null : obj;
		}
		if (c == '"')
		{
			string s;
			return ReadString(src, out s) ? new JsonString(s) : null;
		}
		if (Word(src, "true")) return new JsonConst(SUBTYPE.TRUE);
		if (Word(src, "false")) return new JsonConst(SUBTYPE.FALSE);
		if (Word(src, "null")) return new JsonConst(SUBTYPE.NULL);

		int start = src.m_pos;
		while ("+-0123456789.eE".IndexOf(src.CharAt(0)) >= 0 && !src.IsEnd())
			src.Add(1);
		string text = new string(src.data, start, src.m_pos - start);
		long l;
		double d;
		if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			return new JsonNumber(l);
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			return new JsonNumber(d);
		return null;
	}

	static bool Word(JsonBuffer src, string word)
	{
		for (int i = 0; i < word.Length; i++)
			if (src.CharAt(i) != word[i])
				return false;
		src.Add(word.Length);
		return true;
	}

	// At the opening quote: reads up to the closing quote, undoing the escapes of Json.Escape and \/ \uXXXX.
	static bool ReadString(JsonBuffer src, out string result)
	{
		StringBuilder sb = new StringBuilder();
		result = "";
		src.Add(1);
		while (!src.IsEnd())
		{
			char c = src.CharAt(0);
			src.Add(1);
			if (c == '"')
			{
				result = sb.ToString();
				return true;
			}
			if (c == '\\')
			{
				c = src.CharAt(0);
				src.Add(1);
				switch (c)
				{
				case 'b': c = '\b'; break;
				case 'f': c = '\f'; break;
				case 'n': c = '\n'; break;
				case 'r': c = '\r'; break;
				case 't': c = '\t'; break;
				case 'u':
					int code;
					if (!int.TryParse(new string(src.data, src.m_pos, System.Math.Min(4, src.data.Length - src.m_pos)), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						return false;
					src.Add(4);
					c = (char)code;
					break;
				}
			}
			sb.Append(c);
		}
		return false;
	}
}
