/*
 * Turns comma-separated config strings into trimmed lists and key/value maps; a later entry with
 * the same key replaces an earlier one.
 */
using System.Collections.Generic;

namespace NicheTweaks.Utils;


internal static class ConfigStringUtils {
  /// <summary>
  /// Null or blank input gives an empty list; "a, ,b " gives ["a", "b"].
  /// </summary>
  internal static List<string> SplitCommaSeparated(string? raw) {
    List<string> list = [];
    if (string.IsNullOrWhiteSpace(raw)) return list;
    string[] parts = raw.Split(',');
    foreach (string part in parts) {
      string trimmed = part.Trim();
      if (trimmed.Length > 0) list.Add(trimmed);
    }
    return list;
  }


  internal static Dictionary<string, string> ParseAssignments(string? raw, char separator) {
    Dictionary<string, string> map = [];
    if (string.IsNullOrWhiteSpace(raw)) return map;
    foreach (string entry in SplitCommaSeparated(raw)) {
      // Splits on the first separator, so "x=y=z" gives key "x" and value "y=z"; an entry with an
      // empty key or value is dropped.
      int index = entry.IndexOf(separator);
      if (index <= 0 || index >= entry.Length - 1) continue;
      string key = entry[..index].Trim();
      string value = entry[(index + 1)..].Trim();
      if (key.Length == 0 || value.Length == 0) continue;
      map[key] = value;
    }
    return map;
  }


  internal static Dictionary<string, int> ParseIntAssignments(string? raw, char separator, int minValue, int maxValue) {
    Dictionary<string, int> map = [];
    if (string.IsNullOrWhiteSpace(raw)) return map;
    foreach (string entry in SplitCommaSeparated(raw)) {
      // Splits on the last separator, so "a:b:5" gives key "a:b" and 5. A value that fails to
      // parse or falls outside minValue..maxValue (inclusive) is dropped.
      int index = entry.LastIndexOf(separator);
      if (index <= 0 || index >= entry.Length - 1) continue;
      string key = entry[..index].Trim();
      string valueStr = entry[(index + 1)..].Trim();
      if (key.Length == 0) continue;
      if (!int.TryParse(valueStr, out int value)) continue;
      if (value < minValue || value > maxValue) continue;
      map[key] = value;
    }
    return map;
  }
}
