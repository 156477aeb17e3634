using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Localization {

    Dictionary<string, string> dict;

    public Localization(Dictionary<string, string> dict) {
        this.dict = dict;
    }

    public string localizedString(string key) {
        if (dict.ContainsKey(key)) {
            return dict[key];
        }
        // A key that is not in the file gives null.
        return null;
    }

}

class LocalizationParser {

    struct Pair {
        public string key;
        public string value;
    }

    /// <summary>
    /// n is the line's zero-based index in the file, and only error messages use it.
    /// </summary>
    static Pair? parseLine(int n, string line) {
        if (line == string.Empty) {
            return null;
        } else if (line.Length >= 2 && line[0] == '/' && line[1] == '*') {
            return null;
        } else if (line[0] != '"') {
            Debug.Log("Error on line " + n + ": Must start with \"");
            return null;
        }
        // Closing quote of the key. For "a" = "bc"; this is index 2, so the key is Substring(1,
        // 1), which is a.
        int first = line.IndexOf('"', 1);
        if (first == -1) {
            Debug.Log("Error on line " + n + ": Missing first string end");
            return null;
        }

        int second = line.IndexOf('"', first + 1);
        if (second == -1) {
            Debug.Log("Error on line " + n + ": Missing second string start");
            return null;
        }
        // Steps past the value's opening quote (index 6 in the example), so the value starts at 7;
        // the closing quote at 9 gives Substring(7, 2), which is bc.
        second += 1;
        int third = line.IndexOf('"', second);
        if (third == -1) {
            Debug.Log("Error on line " + n + ": Missing second string end");
            return null;
        }
        string key = line.Substring(1, first - 1);
        string value = line.Substring(second, third - second);
        return new Pair { key = key, value = value };
    }

    static Pair[] parseLines(string[] lines) {
        return lines.Select((line, i) => parseLine(i, line)).Where(pair => pair.HasValue).Select(pair => pair.Value).ToArray();
    }

    public static Localization parseLanguageFile(string filename) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        TextAsset textAsset = Resources.Load<TextAsset>(filename);
        // Splits on newline only; a trailing carriage return comes after the last quote, so it
        // never reaches a key or value.
        string[] lines = textAsset.text.Split(new[] { '\n' });
        foreach (var pair in parseLines(lines)) {
            // Uses the indexer, so a key that appears twice keeps its last value.
            dict [pair.key] = pair.value;
        }
        return new Localization(dict);
    }
}
