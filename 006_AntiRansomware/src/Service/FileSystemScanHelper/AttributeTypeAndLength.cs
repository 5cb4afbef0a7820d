/*
 * Holds an attribute type together with its length.
 */
namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class AttributeTypeAndLength
    {
        public int AttributeType { get; set; }
        public int Length { get; set; }
    }
}
