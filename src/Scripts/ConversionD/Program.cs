/*
 * Turns the morphological tagger's per-word tag sequence into a bracketed analysis of each
 * morpheme. The lookup list is loaded into a dictionary first. The prediction and the decomposed
 * file are then walked line by line in step, so both must hold the same words in the same order,
 * blank lines included.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ObtaRel.CoreTech.Interface.Scripts
{
    /// <summary>
    /// Joins the morphological tagger's prediction (-i) with the decomposed words it tagged (-t):
    /// each morpheme followed by its tag in brackets, the tag replaced through the lookup list (-r).
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, string> options = Options.Parse(args);
            Dictionary<string, string> lookup = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(options["-r"], Encoding.UTF8))
            {
                string[] fromTo = line.Split('\t');
                // Lines without a tab are skipped; a repeated key keeps its last value.
                if (fromTo.Length > 1)
                {
                    lookup[fromTo[0]] = fromTo[1];
                }
            }

            string[] predicted = File.ReadAllLines(options["-i"], Encoding.UTF8);
            string[] decomposed = File.ReadAllLines(options["-t"], Encoding.UTF8);
            using (StreamWriter analysis = Options.OpenOutput(options, "-u"))
            {
                // Stops at the end of the shorter file.
                for (int i = 0; i < predicted.Length && i < decomposed.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(predicted[i]))
                    {
                        analysis.WriteLine();
                        continue;
                    }

                    string[] columns = predicted[i].Split('\t');
                    // Column 5 holds one tag per morpheme, joined by "-"; column 1 is the word.
                    string[] tags = columns[5].Split('-');
                    // The second column uses the "#" split written for the tagger.
                    string[] morphemes = decomposed[i].Split('\t')[1].Split('#');
                    for (int j = 0; j < morphemes.Length; j++)
                    {
                        // Morphemes beyond the last tag get an empty tag, which adds no brackets.
                        string tag = j < tags.Length ? tags[j] : string.Empty;
                        string replacement;
                        if (lookup.TryGetValue(tag, out replacement))
                        {
                            tag = replacement;
                        }
                        // A tag that the lookup maps to an empty string likewise adds nothing.
                        if (tag.Length > 0)
                        {
                            morphemes[j] += "[" + tag + "]";
                        }
                    }
                    // E.g. "Umfana" with morphemes Um and fana gives
                    // "Umfana\tUm[NPre1]-fana[NStem]".
                    analysis.WriteLine(columns[1] + "\t" + string.Join("-", morphemes));
                }
            }
        }
    }
}
