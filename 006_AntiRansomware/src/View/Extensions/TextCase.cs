/*
 * Three text case choices: unchanged, all lowercase or all uppercase.
 */
namespace AntiRansomware.View.Extensions
{
    public enum TextCase
    {
        Original,
        AllLower,
        AllUpper
    }
}
