/// <summary>
/// Models a JSON tree: JsonObj holds ordered name/value pairs, JsonArray an ordered list, and
/// JsonString, JsonNumber and JsonConst are the leaves for strings, numbers and true/false/null.
/// Serializing runs top-down, with each container writing its brackets and commas and asking each
/// child to write itself, either into one growing string or piece by piece to a stream. Parsing
/// enters through the containers, which check the opening bracket and pass the buffer on; the leaf
/// Parse methods return false. Typed getters return a default (empty string, 0, ERROR) for a
/// missing entry or wrong type, while setters replace a wrong-typed node in the same slot.
/// </summary>
public class JsonObj : JsonValue {

	/// <summary>
	/// m_names and m_values are parallel lists: entry i is m_names[i] with m_values[i], so every
	/// change must touch both at the same index. Duplicate names are allowed, and lookups by name
	/// see only the first.
	/// </summary>
	private System.Collections.Generic.List<string>	m_names;
	private System.Collections.Generic.List<JsonValue>	m_values;

	public JsonObj() {

		m_valueType = JsonValue.TYPE.OBJ;
		m_names = new System.Collections.Generic.List<string>();
		m_values = new System.Collections.Generic.List<JsonValue>();
	}

	/// <summary>
	/// Starts the object with one entry; a null value leaves it empty because Add ignores it.
	/// </summary>
	public JsonObj(string name, JsonValue value) {

		m_valueType = JsonValue.TYPE.OBJ;
		m_names = new System.Collections.Generic.List<string>();
		m_values = new System.Collections.Generic.List<JsonValue>();
		Add(name, value);
	}

	/// <summary>
	/// Appends to the caller's string instead of returning one, so a whole tree builds into a
	/// single buffer. Names are escaped and quoted, values write themselves, and commas go between
	/// entries but not after the last; e.g. entries a=1 and b=true give {"a":1,"b":true}, and an
	/// empty object gives {}.
	/// </summary>
	public override void Serialize(ref string result)
	{
		result += "{";

		int count = Count();
		for(int i=0 ; i<count ; ++i) {
			result += "\"";
			result += Json.Escape(m_names[i]);
			result += "\":";
			m_values[i].Serialize(ref result);
			if (i + 1 < count)
				result += ",";
		}

		result += "}";
	}

	/// <summary>
	/// tab rises by one per nesting level and is passed down, but this method writes no indentation
	/// itself, so no whitespace is added here. An empty object is written as {} in one call, and a
	/// null stream writes nothing.
	/// </summary>
	public override void Serialize(System.IO.Stream stream, int tab = 1)
	{
		if (stream == null)
			return;

		int count = Count();

		if (count == 0) {

			Json.Write(stream, "{}");
			return;
		}

		Json.Write(stream, "{");

		for(int i=0 ; i<count ; ++i) {
			Json.Write(stream, "\"");
			Json.Write(stream, Json.Escape(m_names[i]));
			Json.Write(stream, "\":");
			m_values[i].Serialize(stream, tab + 1);
			if (i + 1 < count)
				Json.Write(stream, ",");
		}

		Json.Write(stream, "}");
	}

	/// <summary>
	/// Clear runs first, so even a parse that fails on the first character drops any earlier
	/// entries. The current character must be '{'; the buffer is advanced past it and ParseObject
	/// fills this object from the rest, with -1 meaning failure.
	/// </summary>
	public override bool Parse(JsonBuffer src) {

		Clear();
		if (src.CharAt(0) != '{')
			return false;
		src.Add(1);
		if (ParseObject(src, this) == -1)
			return false;
		return true;
	}

	/// <summary>
	/// Reads the stream into a buffer with Json.ReadBuffer and parses that; a null stream returns
	/// false before anything is read.
	/// </summary>
	public override bool Parse(System.IO.Stream stream) {

		if (stream == null)
			return false;
		return Parse(Json.ReadBuffer(stream));
	}

	/// <summary>
	/// Deep copy: every value is cloned, so later changes to the copy's children do not reach this
	/// object. Names are shared as-is, which is harmless because strings are immutable.
	/// </summary>
	public override JsonValue Clone() {

		JsonObj ret = new JsonObj();

		for(int i=0 ; i<Count() ; ++i)
			ret.Add(m_names[i], m_values[i].Clone());

		return ret;
	}

	/// <summary>
	/// Containers have no scalar text, so this returns an empty string; use Serialize to get the
	/// object's JSON.
	/// </summary>
	public override string GetValue() {
		return "";
	}

	public void Clear() {
		m_names.Clear();
		m_values.Clear();
	}

	public int Count() {
		return m_names.Count;
	}

	/// <summary>
	/// Hands the entries to trg without cloning: trg is cleared first and receives the same value
	/// instances in the same order, then this object ends empty. A null trg is ignored and this
	/// object keeps its entries.
	/// </summary>
	public void MoveTo(JsonObj trg) {

		if (trg == null)
			return;

		trg.Clear();

		for(int i=0 ; i<Count() ; ++i) {
			trg.m_names.Add(m_names[i]);
			trg.m_values.Add(m_values[i]);
		}

		m_names.Clear();
		m_values.Clear();
	}

	/// <summary>
	/// A null value is refused and returns null without adding anything, which keeps every slot of
	/// m_values non-null. The name is not checked, so adding an existing name creates a second
	/// entry rather than replacing the first.
	/// </summary>
	public JsonValue Add(string name, JsonValue value) {

		if (value == null)
			return null;

		m_names.Add(name);
		m_values.Add(value);
		return value;
	}

	public JsonString AddString(string name, string value) {
		return (JsonString)Add(name, new JsonString(value));
	}

	public JsonNumber AddInt(string name, long value) {
		return (JsonNumber)Add(name, new JsonNumber(value));
	}

	public JsonNumber AddDouble(string name, double value) {
		return (JsonNumber)Add(name, new JsonNumber(value));
	}

	public JsonConst AddBool(string name, bool value) {
		return (JsonConst)Add(name, new JsonConst(value ? JsonValue.SUBTYPE.TRUE : JsonValue.SUBTYPE.FALSE));
	}

	public JsonConst AddTrue(string name) {
		return (JsonConst)Add(name, new JsonConst(JsonValue.SUBTYPE.TRUE));
	}

	public JsonConst AddFalse(string name) {
		return (JsonConst)Add(name, new JsonConst(JsonValue.SUBTYPE.FALSE));
	}

	public JsonConst AddNull(string name) {
		return (JsonConst)Add(name, new JsonConst(JsonValue.SUBTYPE.NULL));
	}

	public JsonObj AddObj(string name) {
		return (JsonObj)Add(name, new JsonObj());
	}

	public JsonArray AddArray(string name) {
		return (JsonArray)Add(name, new JsonArray());
	}

	/// <summary>
	/// A missing name gives index -1, which List.RemoveAt rejects with ArgumentOutOfRangeException;
	/// when names repeat, only the first matching entry is removed.
	/// </summary>
	public void Remove(string name) {
		Remove(IndexOf(name));
	}

	public void Remove(int index) {
		m_names.RemoveAt(index);
		m_values.RemoveAt(index);
	}

	public int IndexOf(string name) {
		for(int i=0 ; i<m_values.Count ; ++i)
			if (m_names[i] == name)
				return i;
		return -1;
	}

	/// <summary>
	/// The name-based setters use this to find the slot of the node Get returned, so that node can
	/// be swapped in place for one of another type.
	/// </summary>
	public int IndexOf(JsonValue value) {
		for(int i=0 ; i<m_values.Count ; ++i)
			if (m_values[i] == value)
				return i;
		return -1;
	}

	public string GetName(int index) {
		return m_names[index];
	}

	/// <summary>
	/// Linear scan returning the value of the first entry whose name matches, or null when none
	/// does.
	/// </summary>
	public JsonValue Get(string name) {
		for(int i=0 ; i<m_names.Count ; ++i)
			if (m_names[i] == name)
				return m_values[i];
		return null;
	}

	public JsonValue Get(int index) {
		return m_values[index];
	}

	/// <summary>
	/// With create set, a missing name gets a new empty object appended and returned. If the name
	/// exists but holds another type, null comes back even with create set, and nothing is
	/// replaced.
	/// </summary>
	public JsonObj GetObj(string name, bool create = false) {

		var value = Get(name);

		if (value == null) {

			if (create)
				return AddObj(name);
			return null;
		}

		if (value.Type() != (JsonValue.TYPE.OBJ))
			return null;
		return (JsonObj)value;
	}

	/// <summary>
	/// The index is not range-checked here, so an out-of-range index throws from the list; a value
	/// of another type gives null.
	/// </summary>
	public JsonObj GetObj(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.OBJ)
			return null;
		return (JsonObj)m_values[index];
	}

	public JsonArray GetArray(string name, bool create = false) {

		var value = Get(name);

		if (value == null) {

			if (create)
				return AddArray(name);
			return null;
		}

		if (value.Type() != (JsonValue.TYPE.ARRAY))
			return null;
		return (JsonArray)value;
	}

	public JsonArray GetArray(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.ARRAY)
			return null;
		return (JsonArray)m_values[index];
	}

	/// <summary>
	/// Three cases: a missing name appends a new string entry; an entry of another type, e.g. a
	/// number under "id", is replaced in its own slot by a new JsonString, so the entry order is
	/// kept; an existing string is updated in place. The returned node is always the one now
	/// stored.
	/// </summary>
	public JsonString SetString(string name, string val) {

		var value = Get(name);

		if (value == null)
			return AddString(name, val);
		
		if (value.Type() != JsonValue.TYPE.STRING) {
			int index = IndexOf(value);
			value = new JsonString();
			m_values[index] = value;
		}

		((JsonString)value).m_value = val;
		return (JsonString)value;
	}

	/// <summary>
	/// The index must be in range or the list throws. A wrong-typed value is replaced by a new
	/// string node at the same position.
	/// </summary>
	public JsonString SetString(int index, string val) {

		var value = Get(index);

		if (value == null)
			return null;

		if (value.Type() != JsonValue.TYPE.STRING) {

			value = new JsonString();
			m_values[index] = value;
		}

		((JsonString)value).m_value = val;
		return (JsonString)value;
	}

	/// <summary>
	/// A missing entry and a non-string entry both give "", so the result cannot be told apart from
	/// a stored empty string; use Get when the difference matters.
	/// </summary>
	public string GetString(string name) {

		var value = Get(name);

		if (value == null)
			return "";
		
		if (value.Type() != JsonValue.TYPE.STRING)
			return "";
		return ((JsonString)value).m_value;
	}

	public string GetString(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.STRING)
			return "";

		return ((JsonString)m_values[index]).m_value;
	}

	public JsonNumber SetInt(string name, long val) {

		var value = Get(name);

		if (value == null)
			return AddInt(name, val);

		if (value.Type() != JsonValue.TYPE.NUMBER) {
			int index = IndexOf(value);
			value = new JsonNumber();
			m_values[index] = value;
		}

		((JsonNumber)value).SetInt(val);
		return (JsonNumber)value;
	}

	public JsonNumber SetInt(int index, long val) {

		var value = Get(index);

		if (value == null)
			return null;

		if (value.Type() != JsonValue.TYPE.NUMBER) {

			value = new JsonNumber();
			m_values[index] = value;
		}

		((JsonNumber)value).SetInt(val);
		return (JsonNumber)value;
	}

	/// <summary>
	/// Returns 0 for a missing or non-number entry. A stored double is truncated toward zero, e.g.
	/// 3.9 gives 3 and -3.9 gives -3, and a long outside the int range is narrowed by the cast in
	/// JsonNumber.GetInt.
	/// </summary>
	public int GetInt(string name) {

		var value = Get(name);

		if (value == null)
			return 0;

		if (value.Type() != JsonValue.TYPE.NUMBER)
			return 0;

		return ((JsonNumber)value).GetInt();
	}

	public int GetInt(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;

		return ((JsonNumber)m_values[index]).GetInt();
	}

	/// <summary>
	/// Like GetInt but keeps the full 64-bit range for integers; doubles are still truncated toward
	/// zero.
	/// </summary>
	public long GetLong(string name) {

		var value = Get(name);

		if (value == null)
			return 0;

		if (value.Type() != JsonValue.TYPE.NUMBER)
			return 0;
		
		return ((JsonNumber)value).GetLong();
	}

	public long GetLong(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;
		return ((JsonNumber)m_values[index]).GetLong();
	}

	/// <summary>
	/// Same pattern as SetString; an existing number node is switched to the double subtype even if
	/// it held an integer.
	/// </summary>
	public JsonNumber SetDouble(string name, double val) {

		var value = Get(name);

		if (value == null)
			return AddDouble(name, val);

		if (value.Type() != JsonValue.TYPE.NUMBER) {

			int index = IndexOf(value);
			value = new JsonNumber();
			m_values[index] = value;
		}

		((JsonNumber)value).SetDouble(val);

		return (JsonNumber)value;
	}

	public JsonNumber SetDouble(int index, double val) {

		var value = Get(index);

		if (value == null)
			return null;

		if (value.Type() != JsonValue.TYPE.NUMBER) {

			value = new JsonNumber();
			m_values[index] = value;
		}

		((JsonNumber)value).SetDouble(val);
		return (JsonNumber)value;
	}

	/// <summary>
	/// An integer node is converted to double, so magnitudes beyond 2^53 may lose their lowest
	/// digits.
	/// </summary>
	public double GetDouble(string name) {

		var value = Get(name);

		if (value == null)
			return 0;
		
		if (value.Type() != JsonValue.TYPE.NUMBER)
			return 0;
		
		return ((JsonNumber)value).GetDouble();
	}

	public double GetDouble(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;
		
		return ((JsonNumber)m_values[index]).GetDouble();
	}

	/// <summary>
	/// The node built for a type mismatch starts as NULL and is overwritten at once with val. val
	/// is stored unchecked, so a subtype other than TRUE, FALSE or NULL serializes as empty text.
	/// </summary>
	public JsonConst SetConst(string name, JsonValue.SUBTYPE val) {

		var value = Get(name);

		if (value == null)
			return (JsonConst)Add(name, new JsonConst(val));

		if (value.Type() != JsonValue.TYPE.CONST) {

			int index = IndexOf(value);
			value = new JsonConst();
			m_values[index] = value;
		}

		((JsonConst)value).m_value = val;

		return (JsonConst)value;
	}

	public JsonConst SetConst(int index, JsonValue.SUBTYPE val) {

		var value = Get(index);

		if (value == null)
			return null;
		
		if (value.Type() != JsonValue.TYPE.CONST) {
			
			value = new JsonConst();
			m_values[index] = value;
		}
		
		((JsonConst)value).m_value = val;
		return (JsonConst)value;
	}

	/// <summary>
	/// ERROR marks both a missing entry and a non-constant entry.
	/// </summary>
	public JsonValue.SUBTYPE GetConst(string name) {

		var value = Get(name);

		if (value == null)
			return JsonValue.SUBTYPE.ERROR;
		
		if (value.Type() != JsonValue.TYPE.CONST)
			return JsonValue.SUBTYPE.ERROR;

		return ((JsonConst)value).m_value;
	}

	public JsonValue.SUBTYPE GetConst(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.CONST)
			return JsonValue.SUBTYPE.ERROR;

		return ((JsonConst)m_values[index]).m_value;
	}

	public JsonConst SetBool(string name, bool value) {
		return SetConst(name, value ? JsonValue.SUBTYPE.TRUE : JsonValue.SUBTYPE.FALSE);
	}

	public JsonConst SetBool(int index, bool value) {
		return SetConst(index, value ? JsonValue.SUBTYPE.TRUE : JsonValue.SUBTYPE.FALSE);
	}

	/// <summary>
	/// Delegates to the stored value's IsTrue, so for a JsonConst only the TRUE subtype counts; a
	/// missing name gives false.
	/// </summary>
	public bool GetBool(string name) {

		var value = Get(name);

		if (value == null)
			return false;

		return value.IsTrue();
	}

	public bool GetBool(int index) {
		return m_values[index].IsTrue();
	}

	public JsonConst SetNull(string name) {
		return SetConst(name, JsonValue.SUBTYPE.NULL);
	}

	public JsonConst SetNull(int index) {
		return SetConst(index, JsonValue.SUBTYPE.NULL);
	}

	/// <summary>
	/// A missing name gives false, so false does not prove the entry exists with a non-null value;
	/// IsTrue and IsFalse by name behave the same way.
	/// </summary>
	public bool IsNull(string name) {

		var value = Get(name);

		if (value == null)
			return false;

		return value.IsNull();
	}

	public bool IsNull(int index) {
		return m_values[index].IsNull();
	}

	public bool IsTrue(string name) {

		var value = Get(name);

		if (value == null)
			return false;

		return value.IsTrue();
	}

	public bool IsTrue(int index) {
		return m_values[index].IsTrue();
	}

	public bool IsFalse(string name) {

		var value = Get(name);

		if (value == null)
			return false;

		return value.IsFalse();
	}

	public bool IsFalse(int index) {
		return m_values[index].IsFalse();
	}
}

/// <summary>
/// Ordered list of values with the same typed helpers as JsonObj, addressed only by index.
/// </summary>
public class JsonArray : JsonValue {

	/// <summary>
	/// Public, so outside code can change the list directly; only Add refuses null.
	/// </summary>
	public System.Collections.Generic.List<JsonValue>	m_values;

	public JsonArray() {

		m_valueType = JsonValue.TYPE.ARRAY;
		m_values = new System.Collections.Generic.List<JsonValue>();
	}

	public JsonArray(JsonValue value) {

		m_valueType = JsonValue.TYPE.ARRAY;
		m_values = new System.Collections.Generic.List<JsonValue>();
		Add(value);
	}

	/// <summary>
	/// The loop writes nothing for zero items, so an empty array comes out as [] without a separate
	/// case.
	/// </summary>
	public override void Serialize(System.IO.Stream stream, int tab = 1)
	{
		if (stream == null)
			return;

		Json.Write(stream, "[");

		int count = Count();
		for(int i=0 ; i<count ; ++i) {
			m_values[i].Serialize(stream, tab + 1);
			if (i + 1 < count)
				Json.Write(stream, ",");
		}

		Json.Write(stream, "]");
	}

	public override void Serialize(ref string result)
	{
		result += "[";

		int count = Count();
		for(int i=0 ; i<count ; ++i) {
			m_values[i].Serialize(ref result);
			if (i + 1 < count)
				result += ",";
		}

		result += "]";
	}

	/// <summary>
	/// Clears first, requires '[' as the current character, advances past it and lets ParseArray
	/// fill this array; -1 from ParseArray becomes false.
	/// </summary>
	public override bool Parse(JsonBuffer src) {

		Clear();

		if (src.CharAt(0) != '[')
			return false;
		
		src.Add(1);
		if (ParseArray(src, this, "", true) == -1)
			return false;
		
		return true;
	}

	public override bool Parse(System.IO.Stream stream) {

		if (stream == null)
			return false;
		return Parse(Json.ReadBuffer(stream));
	}

	/// <summary>
	/// Deep copy through each element's Clone, so the copy and this array share no nodes.
	/// </summary>
	public override JsonValue Clone() {

		JsonArray ret = new JsonArray();

		for(int i=0 ; i<Count() ; ++i)
			ret.Add(m_values[i].Clone());

		return ret;
	}

	public override string GetValue() {
		return "";
	}

	public void Clear() {
		m_values.Clear();
	}

	public int Count() {
		return m_values.Count;
	}

	/// <summary>
	/// Moves the element instances to trg in order without copying, clearing trg first and leaving
	/// this array empty.
	/// </summary>
	public void MoveTo(JsonArray trg) {

		if (trg == null)
			return;

		trg.Clear();

		for(int i=0 ; i<Count() ; ++i)
			trg.m_values.Add(m_values[i]);

		m_values.Clear();
	}

	public JsonValue Add(JsonValue value) {

		if (value == null)
			return null;

		m_values.Add(value);
		return value;
	}

	public JsonObj AddObj() {
		return (JsonObj)Add(new JsonObj());
	}

	public JsonString AddString(string value) {
		return (JsonString)Add(new JsonString(value));
	}

	public JsonNumber AddInt(long value) {
		return (JsonNumber)Add(new JsonNumber(value));
	}

	public JsonNumber AddDouble(double value) {
		return (JsonNumber)Add(new JsonNumber(value));
	}

	public JsonConst AddBool(bool value) {
		return (JsonConst)Add(new JsonConst(value ? JsonValue.SUBTYPE.TRUE : JsonValue.SUBTYPE.FALSE));
	}

	public JsonConst AddTrue() {
		return (JsonConst)Add(new JsonConst(JsonValue.SUBTYPE.TRUE));
	}

	public JsonConst AddFalse() {
		return (JsonConst)Add(new JsonConst(JsonValue.SUBTYPE.FALSE));
	}

	public JsonConst AddNull() {
		return (JsonConst)Add(new JsonConst(JsonValue.SUBTYPE.NULL));
	}

	public JsonArray AddArray() {
		return (JsonArray)Add(new JsonArray());
	}

	public void Remove(int index) {
		m_values.RemoveAt(index);
	}

	public int IndexOf(JsonValue value) {
		for(int i=0 ; i<m_values.Count ; ++i)
			if (m_values[i] == value)
				return i;
		return -1;
	}

	/// <summary>
	/// Returns the first object element whose subName string equals value, skipping non-object
	/// elements. Because GetString gives "" for a missing or non-string field, searching for ""
	/// also matches objects that lack the field.
	/// </summary>
	public JsonObj FindObj(string subName, string value) {

		for(int i=0 ; i<m_values.Count ; ++i)
			if (m_values[i].Type() == JsonValue.TYPE.OBJ)
				if (GetObj(i).GetString(subName) == value)
					return GetObj(i);
		return null;
	}

	/// <summary>
	/// Matches through GetInt, so a missing or non-number field counts as 0, and a double field is
	/// truncated: searching for 3 matches a field holding 3.7.
	/// </summary>
	public JsonObj FindObj(string subName, int value) {
		
		for(int i=0 ; i<m_values.Count ; ++i)
			if (m_values[i].Type() == JsonValue.TYPE.OBJ)
				if (GetObj(i).GetInt(subName) == value)
					return GetObj(i);
		return null;
	}

	public JsonValue Get(int index) {
		return m_values[index];
	}

	public JsonObj GetObj(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.OBJ)
			return null;
		
		return (JsonObj)m_values[index];
	}

	public JsonArray GetArray(int index) {

		if (m_values[index].Type() != JsonValue.TYPE.ARRAY)
			return null;
		
		return (JsonArray)m_values[index];
	}

	/// <summary>
	/// There is no null check here; a wrong-typed element is replaced by a new string node at the
	/// same index, and an out-of-range index throws.
	/// </summary>
	public JsonString SetString(int index, string value) {

		if (m_values[index].Type() != JsonValue.TYPE.STRING)
			m_values[index] = new JsonString();
		
		((JsonString)m_values[index]).m_value = value;
		
		return (JsonString)m_values[index];
	}

	public string GetString(int index) {
		
		if (m_values[index].Type() != JsonValue.TYPE.STRING)
			return "";
		
		return ((JsonString)m_values[index]).m_value;
	}

	public JsonNumber SetInt(int index, long value) {
		
		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			m_values[index] = new JsonNumber();
		
		((JsonNumber)m_values[index]).SetInt(value);
		
		return (JsonNumber)m_values[index];
	}

	public int GetInt(int index) {
		
		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;
		
		return ((JsonNumber)m_values[index]).GetInt();
	}

	public long GetLong(int index) {
		
		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;
		
		return ((JsonNumber)m_values[index]).GetLong();
	}

	public JsonNumber SetDouble(int index, double value) {
		
		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			m_values[index] = new JsonNumber();
		
		((JsonNumber)m_values[index]).SetDouble(value);

		return (JsonNumber)m_values[index];
	}

	public double GetDouble(int index) {
	
		if (m_values[index].Type() != JsonValue.TYPE.NUMBER)
			return 0;
	
		return ((JsonNumber)m_values[index]).GetDouble();
	}

	public JsonConst SetConst(int index, JsonValue.SUBTYPE val) {
		
		if (m_values[index].Type() != JsonValue.TYPE.CONST)
			m_values[index] = new JsonConst();
		
		((JsonConst)m_values[index]).m_value = val;
		
		return (JsonConst)m_values[index];
	}

	public JsonValue.SUBTYPE GetConst(int index) {
		
		if (m_values[index].Type() != JsonValue.TYPE.CONST)
			return JsonValue.SUBTYPE.ERROR;
		
		return ((JsonConst)m_values[index]).m_value;
	}

	public JsonConst SetBool(int index, bool value) {
		return SetConst(index, value ? JsonValue.SUBTYPE.TRUE : JsonValue.SUBTYPE.FALSE);
	}

	public bool GetBool(int index) {
		return m_values[index].IsTrue();
	}

	public JsonConst SetNull(int index) {
		return SetConst(index, JsonValue.SUBTYPE.NULL);
	}

	public bool IsNull(int index) {
		return m_values[index].IsNull();
	}

	public bool IsTrue(int index) {
		return m_values[index].IsTrue();
	}

	public bool IsFalse(int index) {
		return m_values[index].IsFalse();
	}
}

/// <summary>
/// m_value holds the unescaped text; escaping happens only while serializing.
/// </summary>
public class JsonString : JsonValue {

	public string m_value;

	public JsonString() {

		m_valueType = JsonValue.TYPE.STRING;
		m_value = "";
	}

	public JsonString(string value) {

		m_valueType = JsonValue.TYPE.STRING;
		m_value = value;
	}

	public override void Serialize(System.IO.Stream stream, int tab)
	{
		if (stream == null)
			return;

		Json.Write(stream, "\"");
		Json.Write(stream, Json.Escape(m_value));
		Json.Write(stream, "\"");
	}

	public override void Serialize(ref string result)
	{
		result += "\"";
		result += Json.Escape(m_value);
		result += "\"";
	}

	/// <summary>
	/// A standalone string cannot be parsed here, so this always returns false, and Parse(Stream)
	/// reads the stream and then reports false too.
	/// </summary>
	public override bool Parse(JsonBuffer src) {

		return false;
	}

	public override bool Parse(System.IO.Stream stream) {

		if(stream == null)
			return false;
		return Parse(Json.ReadBuffer(stream));
	}

	public override JsonValue Clone() {

		return new JsonString()
		{
			m_value = this.m_value
		};
	}

	public override string GetValue() {
		return m_value;
	}
}

/// <summary>
/// An integer and a double are kept side by side; m_subType decides which one is current, and the
/// other keeps whatever it last held.
/// </summary>
public class JsonNumber : JsonValue {

	private JsonValue.SUBTYPE m_subType;
	private long m_int;
	private double m_double;

	public JsonNumber() {

		m_valueType = JsonValue.TYPE.NUMBER;
		m_subType = JsonValue.SUBTYPE.INTEGER;
		m_int = 0;
		m_double = 0;
	}

	public JsonNumber(int value) {

		m_valueType = JsonValue.TYPE.NUMBER;
		SetInt(value);
	}

	public JsonNumber(long value) {

		m_valueType = JsonValue.TYPE.NUMBER;
		SetInt(value);
	}

	public JsonNumber(double value) {

		m_valueType = JsonValue.TYPE.NUMBER;
		SetDouble(value);
	}

	public override void Serialize(System.IO.Stream stream, int tab)
	{
		if (stream == null)
			return;

		Json.Write(stream, GetValue());
	}

	public override void Serialize(ref string result)
	{
		result += GetValue();
	}

	public override bool Parse(JsonBuffer src) {

		return false;
	}

	public override bool Parse(System.IO.Stream stream) {

		if (stream == null)
			return false;
		return Parse(Json.ReadBuffer(stream));
	}

	public override JsonValue Clone() {

		return new JsonNumber()
		{
			m_subType = this.m_subType,
			m_int = this.m_int,
			m_double = this.m_double
		};
	}

	/// <summary>
	/// Formats with the invariant culture, so 1.5 is written as 1.5 on every locale, never with a
	/// comma separator. Any subtype other than DOUBLE or INTEGER gives "".
	/// </summary>
	public override string GetValue() {

		switch (m_subType) {
		case JsonValue.SUBTYPE.DOUBLE:		return m_double.ToString(System.Globalization.CultureInfo.InvariantCulture);
		case JsonValue.SUBTYPE.INTEGER:		return m_int.ToString(System.Globalization.CultureInfo.InvariantCulture);
		default:							return "";
		}
	}

	/// <summary>
	/// Each setter switches m_subType, so the last setter called decides how the number is read and
	/// written; e.g. SetInt(5) then SetDouble(2.5) serializes as 2.5.
	/// </summary>
	public void SetInt(int value) {

		m_int = value;
		m_subType = JsonValue.SUBTYPE.INTEGER;
	}

	public void SetInt(long value) {

		m_int = value;
		m_subType = JsonValue.SUBTYPE.INTEGER;
	}

	/// <summary>
	/// A double is truncated toward zero; a long outside the int range wraps under the default
	/// unchecked conversion, e.g. 4294967297 becomes 1.
	/// </summary>
	public int GetInt() {

		switch (m_subType) {
		case JsonValue.SUBTYPE.DOUBLE:		return (int)m_double;
		case JsonValue.SUBTYPE.INTEGER:		return (int)m_int;
		default:							return 0;
		}
	}

	public long GetLong() {

		switch (m_subType) {
		case JsonValue.SUBTYPE.DOUBLE:		return (long)m_double;
		case JsonValue.SUBTYPE.INTEGER:		return m_int;
		default:							return 0;
		}
	}

	public void SetDouble(double value) {

		m_double = value;
		m_subType = JsonValue.SUBTYPE.DOUBLE;
	}

	/// <summary>
	/// Integers convert implicitly to double, which is exact only up to 2^53.
	/// </summary>
	public double GetDouble() {

		switch (m_subType) {
		case JsonValue.SUBTYPE.DOUBLE:		return m_double;
		case JsonValue.SUBTYPE.INTEGER:		return m_int;
		default:							return 0;
		}
	}
}

/// <summary>
/// The parameterless constructor starts at NULL, which the setters in JsonObj and JsonArray rely on
/// before overwriting the subtype.
/// </summary>
public class JsonConst : JsonValue {

	public JsonValue.SUBTYPE m_value;

	public JsonConst() {

		m_valueType = JsonValue.TYPE.CONST;
		m_value = JsonValue.SUBTYPE.NULL;
	}

	public JsonConst(JsonValue.SUBTYPE value) {

		m_valueType = JsonValue.TYPE.CONST;
		m_value = value;
	}

	public override void Serialize(System.IO.Stream stream, int tab)
	{
		if (stream == null)
			return;

		Json.Write(stream, GetValue());
	}

	public override void Serialize(ref string result)
	{
		result += GetValue();
	}

	public override bool Parse(JsonBuffer src) {

		return false;
	}

	public override bool Parse(System.IO.Stream stream) {

		if (stream == null)
			return false;
		return Parse(Json.ReadBuffer(stream));
	}

	public override JsonValue Clone() {

		return new JsonConst(m_value);
	}

	/// <summary>
	/// Any other subtype, such as ERROR, yields "", which both Serialize overloads then write as
	/// nothing.
	/// </summary>
	public override string GetValue() {

		switch(m_value) {
		case JsonValue.SUBTYPE.FALSE:		return "false";			
		case JsonValue.SUBTYPE.TRUE:		return "true";			
		case JsonValue.SUBTYPE.NULL:		return "null";			
		default:							return "";
		}
	}

	/// <summary>
	/// For JsonConst each of these answers is a plain subtype comparison, which is what GetBool,
	/// IsNull, IsTrue and IsFalse in the containers end up calling.
	/// </summary>
	public override bool IsNull() {
		return (m_value == JsonValue.SUBTYPE.NULL);
	}

	public override bool IsTrue() {
		return (m_value == JsonValue.SUBTYPE.TRUE);
	}

	public override bool IsFalse() {
		return (m_value == JsonValue.SUBTYPE.FALSE);
	}

	public void SetTrue() {
		m_value = JsonValue.SUBTYPE.TRUE;
	}

	public void SetFalse() {
		m_value = JsonValue.SUBTYPE.FALSE;
	}

	public void SetNull() {
		m_value = JsonValue.SUBTYPE.NULL;
	}
}
