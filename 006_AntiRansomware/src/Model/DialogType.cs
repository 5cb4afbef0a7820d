/*
 * Three dialog kinds; member order fixes their underlying values at 0, 1 and 2.
 */
namespace AntiRansomware.Model
{
    public enum DialogType
    {
        ResetSettings,
        DefenderWarning,
        CouldNotOpenPath
    }
}
