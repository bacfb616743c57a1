/*
 * Languages the tools accept; SharedUtils.GetLanguageFromString matches these names and falls back
 * to NONE.
 */
using System.ComponentModel;

namespace ObtaRel.CoreTech.Interface
{
    public enum Languages
    {
        [Description("isiNdebele (NR)")]
        NR = 0,
        [Description("isiXhosa (XH)")]
        XH = 1,
        [Description("isiZulu (ZU)")]
        ZU = 2,
        [Description("Siswati (SS)")]
        SS = 3,
        NONE = 4
    }
}
