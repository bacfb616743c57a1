/*
 * Handler signature for core technology events that carry a CoreTechEventArgs.
 */
namespace ObtaRel.CoreTech.Interface
{
    public delegate void RunCoreTechEvent(object sender, CoreTechEventArgs e);
}
