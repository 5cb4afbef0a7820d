/*
 * Serializes System.Version as a JSON object with four numeric properties, Major, Minor, Build and
 * Revision, and reads the same shape back. Write always emits all four. Read rebuilds a Version
 * with two, three or four parts depending on which values come back negative, so the part count
 * survives a round trip.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AntiRansomware.Helper
{
    public class JsonVersionConverter : JsonConverter<System.Version>
    {
        public override Version Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // ParseValue consumes the whole object from the reader, and the document is disposed
            // only after the four ints have been copied out.
            using (JsonDocument document = JsonDocument.ParseValue(ref reader))
            {
                var root = document.RootElement;
                
                // All four properties must be present, or GetProperty throws. Write gives -1 for a
                // Build or Revision that is not set, so those come back unset.
                int major = root.GetProperty("Major").GetInt32();
                int minor = root.GetProperty("Minor").GetInt32();
                int build = root.GetProperty("Build").GetInt32();
                int revision = root.GetProperty("Revision").GetInt32();
                
                // For example {1,2,-1,-1} gives 1.2, {1,2,3,-1} gives 1.2.3, and {1,2,3,4} gives
                // 1.2.3.4.
                return build < 0 ? new Version(major, minor) : revision < 0 ? new Version(major, minor, build) : new Version(major, minor, build, revision);
            }
        }
        
        public override void Write(Utf8JsonWriter writer, Version value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("Major", value.Major);
            writer.WriteNumber("Minor", value.Minor);
            writer.WriteNumber("Build", value.Build);
            writer.WriteNumber("Revision", value.Revision);
            writer.WriteEndObject();
        }
    }
}
