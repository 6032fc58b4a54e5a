/*
 * Holds a base, a path and a percent-encoded query map for building request addresses.
 */
using System;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// Url class
/// </summary>
public class URL {
    public string base1;
    public string path;
    public Dictionary<string, string> query;

    public URL(string path, string base1) {
        this.path = path;
        this.base1 = base1;

        this.query = new Dictionary<string, string>();
    }

    public void setQuery(string key, string val) {
        // Dictionary.Add throws ArgumentException when the same encoded key is set twice.
        this.query.Add(encodeURI(key), encodeURI(val));
    }

    /// <summary>
    /// Encode
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string encodeURI(string str) {
        StringBuilder retUrl = new StringBuilder();
        byte[] bytes = Encoding.UTF8.GetBytes(str);

        for (int i = 0; i < bytes.Length; i++) {
            // Every UTF-8 byte is escaped, letters included, as two lowercase hex digits. For
            // example, "a" is 0x61 and becomes %61, and byte 0x0A becomes "a", padded to %0a.
            retUrl.Append("%" + Convert.ToString(bytes[i], 16).PadLeft(2, '0'));
        }
        return Convert.ToString(retUrl);
    }
}
