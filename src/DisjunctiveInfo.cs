/*
 * Looks words up in the Sepedi abbreviation resource, lowercasing with the nso culture. The lookup
 * and loading match SepediInfo step for step, with the same resource and culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class DisjunctiveInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // The first call fills the set; later calls reuse it.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // Two probes: the word as given, then the nso-lowercased form, since the set compares
            // case-sensitively.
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
                        // Lines are trimmed before storing, and whitespace-only lines are skipped.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
    }
}
