using System;
using System.IO;
using LANBEVIO;
using Xunit;

namespace LANBEVIO.Tests
{
    /// <summary>
    /// LanguageManager reads resources/lang/&lt;lang&gt;.txt under the working directory, so each
    /// test runs in a folder of its own.
    /// </summary>
    public class LanguageManagerTests : IDisposable
    {
        /// <summary>
        /// Read when the instance is built, before the constructor moves into the temporary folder,
        /// so Dispose can go back.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LanguageManagerTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "resources", "lang"));
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            // The directory is restored first so the folder is no longer the current directory
            // when it is deleted.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ShippedEnglishFile_GivesTheTextOfAKey()
        {
            // The shipped en.txt is copied from the test output folder, so this checks the real
            // file's key.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "resources", "lang", "en.txt"), "resources/lang/en.txt");

            Assert.Equal("Map", new LanguageManager()["PDF_COL_MAP", "en"]);
        }

        [Fact]
        public void FirstMatchingLineWins_AndAnUnknownKeyComesBackUnchanged()
        {
            File.WriteAllLines("resources/lang/xx.txt", new[] { "GREETING = Hello", "GREETING = Hi" });
            var languageManager = new LanguageManager();

            Assert.Equal("Hello", languageManager["GREETING", "xx"]);
            Assert.Equal("UNKNOWN_KEY", languageManager["UNKNOWN_KEY", "xx"]);
        }

        [Fact]
        public void MissingLanguageFile_GivesAnEmptyText()
        {
            // No zz.txt exists, so the result is "" rather than the key, unlike an unknown key in
            // a file that exists.
            Assert.Equal("", new LanguageManager()["GREETING", "zz"]);
        }
    }
}
