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
            using (JsonDocument document = JsonDocument.ParseValue(ref reader))
            {
                var root = document.RootElement;
                
                // All four properties must be present, or GetProperty throws. Any negative number
                // makes the Version constructor throw.
                int major = root.GetProperty("Major").GetInt32();
                int minor = root.GetProperty("Minor").GetInt32();
                int build = root.GetProperty("Build").GetInt32();
                int revision = root.GetProperty("Revision").GetInt32();
                
                return new Version(major, minor, build, revision);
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
