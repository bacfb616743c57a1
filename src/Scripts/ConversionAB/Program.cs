using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ObtaRel.CoreTech.Interface.Scripts
{
    /// <summary>
    /// Converts the Java tagger's prediction (-i) into the word and tag list (-u), the word and
    /// lemma list (-l) and the TiMBL instances for the decomposer (-o); each only when asked for.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, string> options = Options.Parse(args);
            using (StreamWriter pos = Options.OpenOutput(options, "-u"))
            using (StreamWriter lemmas = Options.OpenOutput(options, "-l"))
            using (StreamWriter timbl = Options.OpenOutput(options, "-o"))
            {
                foreach (string line in File.ReadAllLines(options["-i"], Encoding.UTF8))
                {
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        pos?.WriteLine();
                        lemmas?.WriteLine();
                        timbl?.WriteLine("_ _ _ _ _ _ _ ?");
                        continue;
                    }

                    // ID FORM _ PLEMMA _ PPOS _ _
                    string[] columns = line.Split('\t');
                    string form = columns[1];
                    pos?.WriteLine(form + "\t" + columns[5]);
                    lemmas?.WriteLine(form + "\t" + columns[3]);
                    for (int i = 0; timbl != null && i < form.Length; i++)
                    {
                        // The three letters before, the letter, the three after, and the unknown class.
                        StringBuilder instance = new StringBuilder();
                        for (int j = i - 3; j <= i + 3; j++)
                        {
                            instance.Append(j >= 0 && j < form.Length ? form[j].ToString() : "_").Append(' ');
                        }
                        timbl.WriteLine(instance.Append('?'));
                    }
                }
            }
        }
    }
}
