/*
 * Looks up translated strings in per-language text files made of "key = value" lines. The file is
 * reread on every lookup, unmatched keys come back unchanged, and any failure gives an empty
 * string.
 */
using System;
using System.IO;

namespace LANBEVIO
{
    public class LanguageManager
    {
        private string language = "de";

        public LanguageManager()
        {
        }

        public string this[string text, string lang]
        {
            get
            {
                try
                {
                    string path = "resources/lang/" + lang + ".txt";
                    string[] lines = File.ReadAllLines(path);
                    foreach (string line in lines)
                    {
                        string[] parts = line.Split(new string[] { " = " }, StringSplitOptions.None);
                        // The first line whose key matches wins. A matching line with no " = " has
                        // no parts[1], so it throws and lands in the catch.
                        if (parts[0] == text)
                        {
                            return parts[1];
                        }
                    }
                    return text;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return "";
                }
            }
        }
    }
}
