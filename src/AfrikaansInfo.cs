/*
 * Answers whether a word is on the Afrikaans abbreviation list held in the resources. The list is
 * loaded into a hash set on the first isAbbreviation call and reused for every later call on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObtaRel.CoreTech.Interface.Properties;
using System.IO;

namespace ObtaRel.CoreTech.Interface
{
    public class AfrikaansInfo : ILanguageInfo
    {
        #region ILanguageInfo interface

        public bool isAbbreviation(String word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            // Loading is lazy, so the resource is read at most once per instance, and only if a
            // lookup happens.
            if (m_abbreviation == null)
            {
                PopulateAbbreviation();
            }

            // The set compares case-sensitively, so the word is tried as given and then lowercased
            // with Afrikaans rules. "Dr." finds an entry "dr." through the second test, but an
            // entry stored with capitals matches only exact input.
            if (m_abbreviation.Contains(word) || m_abbreviation.Contains(word.ToLower(m_languageInfo)))
            {
                return true;
            }

            return false;
        }
        #endregion

        private HashSet<string> m_abbreviation = null;

        private CultureInfo m_languageInfo = CultureInfo.GetCultureInfo("af");

        private void PopulateAbbreviation()
        {
            m_abbreviation = new HashSet<string>();

            using (StringReader reader = new StringReader(Resources.afkortings_af))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Trimming keeps stray spaces in the resource from blocking a match; blank
                        // lines are skipped and duplicates collapse in the set.
                        m_abbreviation.Add(line.Trim());
                    }
                }
            }
        }
            

        
    }
}
