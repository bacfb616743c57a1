/*
 * Identifies the core technology to run. RunCMDCore maps the -c values onto it and leaves NONE
 * when no value is recognised; only the first five members carry Description text.
 */
using System.ComponentModel;
using System.Linq.Expressions;

namespace ObtaRel.CoreTech.Interface
{
    public enum CoreTechs
    {
        [Description("Part of Speech Tagger - simplified tagset")]
        UPOS = 0,

        [Description("Part of Speech Tagger - full tagset")]
        XPOS = 1,

        [Description("Lemmatiser")]
        LEM = 2,

        [Description("Morphological Decomposer")]
        MD = 3,

        [Description("Morphological Analyser")]
        MT = 4,
        Tokeniser = 5,

        Sentenciser = 6, 
        NONE = 7
    }
}
