/*
 * Checks a word against the Setswana abbreviation resource, lowercasing with the tn culture. The
 * resource is parsed into a hash set on the first isAbbreviation call and kept for later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class SetswanaInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // The set is filled only once, on the first non-blank lookup.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // Two probes, exact and tn-lowercased. An entry like "mr." therefore matches "Mr." but
            // not the other way round.
            if (m_abbreviation.Contains(word) || m_abbreviation.Contains(word.ToLower(s_cultureInfo)))
            {
                return true;
            }

            return false;
        }
        #endregion

        private HashSet<string> m_abbreviation = null;
        private CultureInfo s_cultureInfo = CultureInfo.GetCultureInfo("tn");

        private void PopulateAbbreviation()
        {
            m_abbreviation = new HashSet<string>();

            using (StringReader reader = new StringReader(Resources.afkortings_tn))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Entries are trimmed; blank lines are not added.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
    }
}
