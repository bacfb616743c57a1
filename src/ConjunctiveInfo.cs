/*
 * Tells whether a word is on the isiZulu abbreviation list from the resources, using the zu
 * culture for lowercasing. SharedUtils.GetSentenceSeparator gives it to the sentenciser for NR,
 * XH, SS and any unlisted language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class ConjunctiveInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // The set is built on first use and kept, so later calls only do lookups.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // The exact form is tested first, then the zu-lowercased form, because the set's
            // default comparison is case-sensitive.
            if (m_abbreviation.Contains(word) || m_abbreviation.Contains(word.ToLower(m_languageInfo)))
            {
                return true;
            }

            return false;
        }
        #endregion

        private HashSet<string> m_abbreviation = null;
        private CultureInfo m_languageInfo = CultureInfo.GetCultureInfo("zu");

        private void PopulateAbbreviation()
        {
            m_abbreviation = new HashSet<string>();

            using (StringReader reader = new StringReader(Resources.afkortings_zu))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Entries are stored trimmed; blank lines never become entries.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
    }
}
