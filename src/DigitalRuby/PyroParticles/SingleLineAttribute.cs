/*
 * Marks an inspector field to be drawn on one line, with a tooltip.
 */
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
public class SingleLineAttribute : PropertyAttribute
{
    public SingleLineAttribute(string tooltip)
    {
        Tooltip = tooltip;
    }

    public string Tooltip { get; private set; }
}

}
