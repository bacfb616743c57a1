/*
 * Rebuilds each word from TiMBL's one-instance-per-letter output and writes it with its morpheme
 * split. Main gathers the current word's letters into the shared morphemes list and calls
 * WriteWord whenever a word ends; WriteWord writes that list and empties it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ObtaRel.CoreTech.Interface.Scripts
{
    /// <summary>
    /// Rebuilds each word from TiMBL's classified letters (-i) and splits it before each letter of
    /// class 1: morphemes joined by "-" (-u) and by "#" for the morphological tagger (-o).
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, string> options = Options.Parse(args);
            using (StreamWriter decomposed = Options.OpenOutput(options, "-u"))
            using (StreamWriter marmotFormatted = Options.OpenOutput(options, "-o"))
            {
                List<string> morphemes = new List<string>();
                foreach (string line in File.ReadAllLines(options["-i"], Encoding.UTF8))
                {
                    // Fields 0 to 6 are the letter window, with the focus letter at 3; the last
                    // field is the class.
                    string[] features = line.Split(' ');
                    if (features.Length < 8)
                    {
                        continue;
                    }
                    // The sentence break instance has no focus letter, so the pending word is
                    // flushed before the blank line.
                    if (features[3] == "_")
                    {
                        WriteWord(morphemes, decomposed, marmotFormatted);
                        decomposed?.WriteLine();
                        marmotFormatted?.WriteLine();
                        continue;
                    }
                    // No letter before the focus means a new word begins.
                    if (features[2] == "_")
                    {
                        WriteWord(morphemes, decomposed, marmotFormatted);
                    }
                    // E.g. "bafunda" with class 1 on "f" gives the morphemes ba and funda.
                    if (morphemes.Count == 0 || features[features.Length - 1] == "1")
                    {
                        morphemes.Add(string.Empty);
                    }
                    morphemes[morphemes.Count - 1] += features[3];
                }
                // The last word has no later instance to flush it.
                WriteWord(morphemes, decomposed, marmotFormatted);
            }
        }

        static void WriteWord(List<string> morphemes, StreamWriter decomposed, StreamWriter marmotFormatted)
        {
            // Empty lists are skipped, so back-to-back flushes write no empty words.
            if (morphemes.Count == 0)
            {
                return;
            }
            string form = string.Concat(morphemes);
            decomposed?.WriteLine(form + "\t" + string.Join("-", morphemes));
            marmotFormatted?.WriteLine(form + "\t" + string.Join("#", morphemes));
            morphemes.Clear();
        }
    }
}
