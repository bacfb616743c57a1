/*
 * Static helpers shared by the tools. They pick a sentence separator and a language from names,
 * and match, replace or split text through a per-pattern regex cache. They also guess whether a
 * file is already tokenised or tagged, write tokens to UTF-8 files, clean file names and serialise
 * XML. The three regex helpers go through getRegex and turn any failure into a fallback result
 * instead of an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObtaRel.CoreTech.Interface
{
    public class SharedUtils
    {
        //This dictionary is a cache of the Regex compilations
        private static Dictionary<string, Regex> m_cachedRegexes = new Dictionary<string, Regex>();
        /// <summary>
        /// A character class of ':' plus the platform's invalid path characters, escaped so they
        /// are literal inside the brackets.
        /// </summary>
        private static Regex s_removeFileChars = new Regex("[:" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]");

        /// <summary>
        /// NR, XH, SS and any other value get ConjunctiveInfo; only ZU gets isiZuluInfo. The
        /// language itself is passed to the sentenciser in every case.
        /// </summary>
        public static ISentenceSeparator GetSentenceSeparator(Languages lang)
        {
            switch (lang)
            {
                case Languages.NR:
                case Languages.XH:
                case Languages.SS:
                    {
                        return new ConjunctiveSentenciser(new ConjunctiveInfo(), lang);
                    }
                case Languages.ZU:
                    {
                        return new ConjunctiveSentenciser(new isiZuluInfo(), lang);
                    }
                default:
                    {
                        return new ConjunctiveSentenciser(new ConjunctiveInfo(), lang);
                    }
            }
        }

        /// <summary>
        /// Compares against the enum names ignoring case, so "zu" and "ZU" both give ZU. Any other
        /// text, null included, gives NONE.
        /// </summary>
        public static Languages GetLanguageFromString(string lang)
        {
            if (string.Compare(lang, Languages.NR.ToString(), true) == 0)
            {
                return Languages.NR;
            }
            else if (string.Compare(lang, Languages.SS.ToString(), true) == 0)
            {
                return Languages.SS;
            }
            else if (string.Compare(lang, Languages.XH.ToString(), true) == 0)
            {
                return Languages.XH;
            }
            else if (string.Compare(lang, Languages.ZU.ToString(), true) == 0)
            {
                return Languages.ZU;
            }

            return Languages.NONE;
        }

        /// <summary>
        /// An empty or invalid pattern gives Match.Empty, whose Success is false, so callers can
        /// test Success without catching.
        /// </summary>
        public static Match MatchRegex(string regexString, string stringToMatch)
        {
            Regex regex;

            try
            {
                regex = getRegex(regexString);
                return regex.Match(stringToMatch);
            }
            catch
            {
                return Match.Empty;
            }
        }

        /// <summary>
        /// Lines with three or more space-terminated words raise count, which starts at 1; other
        /// non-blank lines raise numLines. The file counts as processed when numLines is more than
        /// half of count. Ten short lines and four long ones give 10/5 = 2, so true; an empty file
        /// gives 0/1, so false.
        /// </summary>
        public static bool FileIsTokenisedOrTagged(FileInfo fi)
        {
            int numLines = 0;
            int count = 1;

            using (StreamReader sr = new StreamReader(fi.FullName))
            {
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    //To prevent the entire file from being parsed, check only the first 100 lines
                    if (count > 100)
                    {
                        // Because count grows only on long lines, this exit comes once 100 long
                        // lines have been read and another line follows. The file is then judged
                        // by whether more than 50 short lines came before.
                        return (numLines > 50);
                    }

                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        if (MatchRegex("([^ ]+ ){3,}", line).Success)
                        {
                            count++;
                        }
                        else
                        {
                            numLines++;
                        }
                    }
                }
            }

            return (((double)numLines / count) > 0.50);
        }

        /// <summary>
        /// An empty or invalid pattern returns an empty string, not the input unchanged.
        /// </summary>
        public static string ReplaceRegex(string regexString, string stringToMatch, string replacement)
        {
            Regex regex;

            try
            {
                regex = getRegex(regexString);
                return regex.Replace(stringToMatch, replacement);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Overwrites the file in UTF-8, one token per line. Blank tokens are dropped unless
        /// printSpaceBetweenLines is set. With it set, a token equal to Environment.NewLine is
        /// written as is, leaving an empty line: ["a", NewLine, "b"] gives a, an empty line, b.
        /// </summary>
        public static void PrintTokensToFile(IEnumerable<string> tokens, FileInfo fileName, bool printSpaceBetweenLines)
        {
            if ((tokens == null) || (fileName == null))
            {
                throw new ArgumentNullException((fileName == null ? "fileName" : "tokens"), "Required argument is null or empty");
            }
            else if (fileName.Exists && (fileName.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // An existing read-only file is refused before any writer opens, with its path in
                // the exception text.
                throw new ArgumentNullException(fileName.FullName + " is readonly. Cannot overwrite the file");
            }

            using (StreamWriter writer = new StreamWriter(fileName.FullName, false, Encoding.UTF8))
            {
                foreach (string token in tokens)
                {
                    if (!string.IsNullOrWhiteSpace(token) || printSpaceBetweenLines)
                    {
                        //We want to keep a newline, i.e as token sentence separator
                        if (token != Environment.NewLine)
                        {
                            writer.WriteLine(token);
                        }
                        else
                        {
                            writer.Write(token);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With an empty or invalid pattern, the whole input comes back as a one-element array.
        /// </summary>
        public static string[] SplitRegex(string regexString, string stringToMatch)
        {
            Regex regex;

            try
            {
                regex = getRegex(regexString);
                return regex.Split(stringToMatch);
            }
            catch
            {
                return new string[] { stringToMatch };
            }
        }

        /// <summary>
        /// Compiles each distinct pattern once and keeps it in the static dictionary. An empty
        /// pattern throws ArgumentNullException; a pattern that fails to compile throws
        /// ArgumentException and is not cached.
        /// </summary>
        private static Regex getRegex(string regexString)
        {
            if (string.IsNullOrWhiteSpace(regexString))
            {
                throw new ArgumentNullException("Regex string cannot be null or empty");
            }

            Regex regex;
            if (!m_cachedRegexes.TryGetValue(regexString, out regex))
            {
                try
                {
                    regex = new Regex(regexString);
                    m_cachedRegexes.Add(regexString, regex);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("Invalid Regex string", e);
                }
            }

            return regex;
        }

        /// <summary>
        /// Example: "out:put.txt" has its colon at index 3 replaced by '.', giving out.put.txt
        /// resolved under the current directory. Any '?' is removed from the whole name afterwards.
        /// </summary>
        public static string RemoveInvalidFilenameChars(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return "";

            // Replacement starts at index 3, or the end of a shorter name, so the colon in a drive
            // prefix such as "C:\" survives.
            // It stops after 100 replacements. FullName resolves a relative name against the
            // current directory.
            return new FileInfo(SharedUtils.s_removeFileChars.Replace(fileName, ".", 100, Math.Min(3, fileName.Length)).Replace("?", "")).FullName;
        }

        /// <summary>
        /// Writes a non-null object whose type is marked serializable as XML, overwriting the
        /// cleaned target path. A null object or an unmarked type throws ArgumentException.
        /// </summary>
        public static void SerializeXML(string fileName, object xmlObject)
        {
            Type objType = ((xmlObject != null) ? xmlObject.GetType() : null);

            if ((xmlObject == null) || (!objType.IsSerializable))
            {
                throw new ArgumentException();
            }

            using (StreamWriter writer = new StreamWriter(RemoveInvalidFilenameChars(fileName)))
            {
                XmlSerializer serializer = new XmlSerializer(objType);

                serializer.Serialize(writer, xmlObject);
                writer.Flush();
            }
        }

        /// <summary>
        /// A missing file and a type not marked serializable both raise FileNotFoundException.
        /// Content that fails to deserialize returns null instead, so callers must check for null
        /// before casting.
        /// </summary>
        public static object DeserializeXML(FileInfo fileName, Type type)
        {
            if (!File.Exists(fileName.FullName) || (!type.IsSerializable))
            {
                throw new FileNotFoundException("File not found", fileName.FullName);
            }

            object configs = null;

            using (StreamReader reader = new StreamReader(fileName.FullName))
            {
                XmlSerializer configSerializer = new XmlSerializer(type);

                try
                {
                    configs = configSerializer.Deserialize(reader);
                }
                catch
                {
                    return null;
                }
            }

            return configs;
        }
    }
}
