/*
 * Checks a word against the isiZulu abbreviation resource, lowercasing with the zu culture. It
 * reads the same resource with the same culture as ConjunctiveInfo, and SharedUtils uses it for
 * ZU.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class isiZuluInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // Lazily populated on the first non-blank call and reused after that.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // The exact form is tested, then the zu-lowercased form, since the hash set compares
            // case-sensitively.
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
                        // Trimmed entries only; blank lines are skipped and repeats collapse in
                        // the set.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
    }
}
