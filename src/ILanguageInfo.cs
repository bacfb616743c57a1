/*
 * Per-language abbreviation lookup. Every implementation shown returns false for null or blank
 * input.
 */
using System;

namespace ObtaRel.CoreTech.Interface
{
    public interface ILanguageInfo 
    {
        bool isAbbreviation(String word);
    }
}
