/*
 * Adds two feature flags to the shared feature set for this application.
 */
using AbCommons.Models;

namespace AntiRansomware.Model
{
    public class ARFeatures : Features
    {
        public bool LimitFolder { get; set; }
        public bool LanvenexLogo { get; set; }
    }
}
