/*
 * Checks a word against the Sepedi abbreviation resource, lowercasing with the nso culture. The
 * list is read into a hash set on the first isAbbreviation call and then reused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class SepediInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // Loaded on demand, so constructing the object costs nothing until the first lookup.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // Tries the exact text first, then the nso-lowercased text, because the set's default
            // comparison is case-sensitive.
            if (m_abbreviation.Contains(word) || m_abbreviation.Contains(word.ToLower(m_languageInfo)))
            {
                return true;
            }

            return false;
        }
        #endregion

        private HashSet<string> m_abbreviation = null;
        private CultureInfo m_languageInfo = CultureInfo.GetCultureInfo("nso");

        private void PopulateAbbreviation()
        {
            m_abbreviation = new HashSet<string>();

            using (StringReader reader = new StringReader(Resources.afkortings_nso))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Each stored entry is trimmed; whitespace-only lines are skipped.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
    }
}
