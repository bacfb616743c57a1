/*
 * A core technology that splits sentences, exposing its type and an abbreviation test on single
 * tokens.
 */
namespace ObtaRel.CoreTech.Interface
{
    public interface ISentenceSeparator : ICoreTechnology
    {
        CoreTechs TechType { get; }
        bool IsAbbreviation(string token);
    }
}
