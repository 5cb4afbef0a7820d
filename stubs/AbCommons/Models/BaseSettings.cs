// Stand-in for the maker's AbCommons library (no registry serves it): settings kept as JSON in a file.
using System.IO;
using Newtonsoft.Json;

namespace AbCommons.Models
{
    public class BaseSettings
    {
        private string _path;

        public BaseSettings(string path)
        {
            _path = path;
        }

        public bool IsAutomaticUpdateEnabled { get; set; }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// Reads the settings from the file; a missing file gives the defaults of T's constructor.
        /// </summary>
        public static T Load<T>(string path) where T : BaseSettings
        {
            var settings = File.Exists(path)
                ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path))
                : (T)System.Activator.CreateInstance(typeof(T), path);
            settings._path = path;
            return settings;
        }
    }
}
