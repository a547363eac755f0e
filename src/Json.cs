/*
 * Moves text between streams, assets, byte arrays and strings and a JsonValue tree, and escapes
 * and unescapes string content. Reading widens each byte to one char with no character decoding,
 * and Write keeps only each char's low byte. Every Parse overload copies its input into a
 * JsonBuffer and calls Parse(JsonBuffer), which finds the first '{' or '[' and hands the rest to
 * JsonValue.ParseObject or ParseArray.
 */
using System;
using System.IO;

public class Json
{
    
    /// <summary>
    /// Writes exactly val.Length bytes, with no length prefix or terminator; a char above 255 loses
    /// its high bits.
    /// </summary>
    public static void Write(Stream stream, String val)
    {
        for (int i = 0; i < val.Length; i++)
        {
            stream.WriteByte((byte)val[i]);
        }
    }

    public static JsonBuffer ReadBuffer(Stream stream)
    {
        // Everything from the current position to the end is read, so the stream must report
        // Length and Position.
        int sz = (int)(stream.Length - stream.Position);
        byte[] data = new byte[sz];
        stream.Read(data, 0, sz);
        JsonBuffer ret = new JsonBuffer(sz);
        for (int i = 0; i < sz; i++)
        {
            ret.data[i] = (char)(data[i]);
        }
        return ret;
    }

    public static JsonBuffer ReadBuffer(Asset asset)
    {
        // A remaining size of 0 gives an empty buffer without reading.
        int sz = asset.GetRemainingSize();
        JsonBuffer ret = new JsonBuffer(sz);
        if (sz > 0)
        {
            byte[] data = new byte[sz];
            asset.ReadBytes(data, sz);
            for (int i = 0; i < sz; i++)
            {
                ret.data[i] = (char)(data[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Runs two passes: the first counts the chars that need a backslash so the output is sized
    /// exactly, and the second fills it. For example, a"b counts 1 and gives the 4 chars a\"b.
    /// Other control chars are copied unchanged.
    /// </summary>
    public static String Escape(String src)
    {
        if (src.Length == 0) return "";
        int count = 0;
        for (int i = 0; i < src.Length; i++)
        {
            char c = src[i];
            switch (c)
            {
                case '\b':
                case '\t':
                case '\n':
                case '\f':
                case '\r':
                case ('"'):
                case ('\\'):
                    count++;
                    break;
            }
        }
        char[] data = new char[src.Length + count];
        int index = 0;
        for (int i = 0; i < src.Length; i++, index++)
        {
            char c = src[i];
            switch (c)
            {
                case ('"'):
                    // The extra index++ here, together with the loop's own index++, advances two
                    // slots for each escaped char.
                    data[index++] = '\\';
                    data[index] = '\"';
                    break;
                case ('\\'):
                    data[index++] = '\\';
                    data[index] = '\\';
                    break;
                case '\b':
                    data[index++] = '\\';
                    data[index] = 'b';
                    break;
                case '\f':
                    data[index++] = '\\';
                    data[index] = 'f';
                    break;
                case '\n':
                    data[index++] = '\\';
                    data[index] = 'n';
                    break;
                case '\r':
                    data[index++] = '\\';
                    data[index] = 'r';
                    break;
                case '\t':
                    data[index++] = '\\';
                    data[index] = 't';
                    break;
                default:
                    data[index] = src[i];
                    break;
            }
        }
        return new String(data);
    }

    /// <summary>
    /// Unescapes a backslash followed by quote or backslash, copying the following char, and a
    /// backslash followed by b, f, n, r or t into that control character, so it undoes Escape. A
    /// trailing backslash stays as it is.
    /// </summary>
    public static String Unescape(String src)
    {
        if (src.Length == 0) return "";
        int count = 0;
        for (int i = 0; i < src.Length; i++)
        {
            if (src[i] == '\\' && i + 1 < src.Length)
            {
                char c = src[i + 1];
                switch (c)
                {
                    case 'b':
                    case 't':
                    case 'n':
                    case 'f':
                    case 'r':
                    case ('"'):
                    case ('\\'):
                        count++;
                        i++;
                        break;
                }
            }
        }
        char[] data = new char[src.Length - count];
        int index = 0;
        for (int i = 0; i < src.Length; i++, index++)
        {
            if (src[i] == '\\' && i + 1 < src.Length)
            {
                char c = src[i + 1];
                switch (c)
                {
                    case 'b':
                        data[index] = '\b';
                        i++;
                        break;
                    case 't':
                        data[index] = '\t';
                        i++;
                        break;
                    case 'n':
                        data[index] = '\n';
                        i++;
                        break;
                    case 'f':
                        data[index] = '\f';
                        i++;
                        break;
                    case 'r':
                        data[index] = '\r';
                        i++;
                        break;
                    case ('"'):
                    case ('\\'):
                        data[index] = src[i + 1];
                        i++;
                        break;
                    default:
                        data[index] = src[i];
                        break;
                }
            }
            else
            {
                data[index] = src[i];
            }
        }
        return new String(data);
    }

    /// <summary>
    /// data is only read; the ref does not change the caller's string.
    /// </summary>
    public static JsonValue Parse(ref String data)
    {
        JsonBuffer buf = new JsonBuffer(data.Length);
        for (int i = 0; i < data.Length; i++)
        {
            buf.data[i] = data[i];
        }
        return Parse(buf);
    }

    public static JsonValue Parse(Byte[] data)
    {
        if (data == null) return null;
        JsonBuffer buf = new JsonBuffer(data.Length);
        for (int i = 0; i < data.Length; i++)
        {
            buf.data[i] = (char)data[i];
        }
        return Parse(buf);
    }

    public static JsonValue Parse(Stream stream)
    {
        if (stream == null) return null;
        return Parse(ReadBuffer(stream));
    }

    /// <summary>
    /// Consumes content as it scans. Anything before the first bracket is skipped, input without
    /// one returns null, and a -1 result from the object or array parser also returns null.
    /// </summary>
    public static JsonValue Parse(JsonBuffer content)
    {
        while (!content.IsEnd())
        {
            if (content.CharAt(0) == '{')
            {
                content.Add(1);
                JsonObj obj = new JsonObj();
                if (JsonValue.ParseObject(content, obj) == -1) return null;
                return obj;
            }
            else if (content.CharAt(0) == '[')
            {
                content.Add(1);
                JsonArray arr = new JsonArray();
                if (JsonValue.ParseArray(content, arr, "", true) == -1) return null;
                return arr;
            }
            content.Add(1);
        }
        return null;
    }

    public static JsonObj CreateObj()
    {
        return new JsonObj();
    }

    public static JsonArray CreateArray()
    {
        return new JsonArray();
    }

    /// <summary>
    /// AsObj and AsArray are null-tolerant wrappers that pass a null value through as null.
    /// </summary>
    public static JsonObj AsObj(JsonValue json)
    {
        if (json == null) return null;
        return json.AsObj();
    }

    public static JsonArray AsArray(JsonValue json)
    {
        if (json == null) return null;
        return json.AsArray();
    }
}
