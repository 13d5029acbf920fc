/*
 * Unity property attribute carrying one read-only text string, set once by its constructor.
 */
using UnityEngine;

namespace AnalyticsTooltip
{   
    public class TooltipAttribute : PropertyAttribute 
    {
        public readonly string text;

        public TooltipAttribute(string text) {
            this.text = text;
        }
    }
}
