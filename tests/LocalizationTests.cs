/*
 * Checks language-file parsing and string lookup. Each test writes a temporary .txt file under the
 * Resources folder beside the test binaries, then parses or loads it, and deletes it in a finally
 * block so no leftover language reaches later tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LocalizationTests {
    /// <summary>
    /// The returned path is only for deleting the file afterwards; the parser is given the bare
    /// name without ".txt".
    /// </summary>
    static string resource(string name, string text) {
        var path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void parserSkipsCommentsAndBadLinesAndTheLaterKeyWins() {
        // The input mixes a block comment, an unquoted key, a blank line, a repeated key and an
        // unterminated line. Only the well-formed quoted pairs survive, and the second "a"
        // overwrites the first.
        var path = resource("test-language", "/* a comment */\n\"a\" = \"first\";\nb = \"no quote\";\n\n\"a\" = \"second\";\n\"c\" = \"C\";\n\"broken\n");
        try {
            var l = LocalizationParser.parseLanguageFile("test-language");
            Assert.Equal("second", l.localizedString("a"));
            Assert.Equal("C", l.localizedString("c"));
            Assert.Null(l.localizedString("b"));
            Assert.Null(l.localizedString("broken"));
        } finally { File.Delete(path); }
    }

    [Fact]
    public void dataFallsBackFromTheCurrentLanguageToEnglishToTheKey() {
        // Data and engine are reset before the German file exists, so Data.data() loads it fresh.
        // A key missing from German gets its English text, and an unknown key comes back
        // unchanged.
        Game.freshData();
        Engine.Reset();
        var path = resource("de", "\"settings sounds on\" = \"Töne an\";\n");
        Application.systemLanguage = SystemLanguage.German;
        try {
            var data = Data.data();
            Assert.Equal("Töne an", data.localizedString("settings sounds on"));
            Assert.Equal("Sounds: off", data.localizedString("settings sounds off"));
            Assert.Equal("no such key", data.localizedString("no such key"));
        } finally {
            Application.systemLanguage = SystemLanguage.English;
            File.Delete(path);
        }
    }
}
