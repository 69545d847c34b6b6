/*
 * Turns CSS-like text such as "font-weight:bold; text-align:left" into a key/value map and back.
 * The implicit conversion checks the whole string against one regex, then reads its capture groups
 * to fill a dictionary. The + operator merges two styles. ToString sorts the keys, so styles with
 * the same pairs print the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Spreadsheet;

/// <summary>
/// Represents the style of a ISheet cell.
/// </summary>
public struct CellStyle
{
    private const string key = @"([\w-]+)";
    private const string value = @"""?(\w+(?:\s+\w+)*)""?";
    /// <summary>
    /// Quotes around a value match outside the capture group, so they are dropped from the stored
    /// value.
    /// </summary>
    private static readonly string keyValue = string.Format("{0}\\s*:\\s*{1}", key, value);

    /// <summary>
    /// The pair pattern appears twice. Groups 1 and 2 hold the first pair, and groups 3 and 4 hold
    /// one capture for each following pair.
    /// </summary>
    private static Regex regex =
        new Regex(string.Format("^\\s*{0}(?:\\s*;\\s*{0})*\\s*;?\\s*$", keyValue));

    private readonly IDictionary<string, string> data;

    public static implicit operator CellStyle(string? value)
    {
        if (string.IsNullOrEmpty(value)) return new CellStyle(new Dictionary<string, string>());

        var match = regex.Match(value);
        if (!match.Success) throw new ArgumentException("Invalid expression: " + value);

        IDictionary<string, string> data = new Dictionary<string, string>();
        // For "a:x; b:y; c:z", group 1 captures a and group 2 captures x. Groups 3 and 4 capture
        // b, c and y, z, matched by capture index. A repeated key makes Add throw.
        for (var i = 1; i < match.Groups.Count; i += 2)
            for (var c = 0; c < match.Groups[i].Captures.Count; c++)
                data.Add(match.Groups[i].Captures[c].Value, match.Groups[i + 1].Captures[c].Value);

        return new CellStyle(data);
    }

    public static CellStyle operator +(CellStyle left, CellStyle right)
    {
        // The copy leaves left unchanged. Keys in right overwrite those in left.
        IDictionary<string, string> data = new Dictionary<string, string>(left.data);
        foreach (var pair in right.data)
            if (data.ContainsKey(pair.Key))
                data[pair.Key] = pair.Value;
            else
                data.Add(pair);

        return new CellStyle(data);
    }

    public CellStyle(IDictionary<string, string> data)
    {
        this.data = data;
    }

    public string? this[string key]
    {
        get
        {
            string? value = null;
            data.TryGetValue(key, out value);
            return value;
        }
    }

    public override string ToString()
    {
        if (data.Count == 0) return string.Empty;

        // Keys {b:y, a:x} print as "a: x; b: y".
        return data.OrderBy(o => o.Key).Select(o => o.Key + ": " + o.Value).Aggregate((x, y) => x + "; " + y);
    }
}
