// Stand-in for BepInEx: plugin attributes, the plugin base class, its config file and its log.
using System;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Unlike BepInEx, Version is dropped here; the real attribute keeps it as a Version
        /// property.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    // Dependencies are not checked here.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new Logging.ManualLogSource(info.Name);
            Config = new Configuration.ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected Logging.ManualLogSource Logger { get; }
        protected Configuration.ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string _path;

        public ConfigFile(string path)
        {
            _path = path;
        }

        // The value is the file's "Key = value" line when it has one, else the default.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Unlike BepInEx, section and description are ignored, so a key matches under any
            // section, and the file is never written; the real ConfigFile keeps keys per [section]
            // and saves defaults.
            ConfigEntry<T> entry = new ConfigEntry<T> { Value = defaultValue };
            if (!File.Exists(_path)) return entry;
            foreach (string line in File.ReadAllLines(_path))
            {
                string[] parts = line.Split('=', 2);
                if (parts.Length == 2 && parts[0].Trim() == key)
                    entry.Value = (T)Convert.ChangeType(parts[1].Trim(), typeof(T));
            }
            return entry;
        }
    }

    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string _source;

        public ManualLogSource(string source)
        {
            _source = source;
        }

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);

        /// <summary>
        /// Writes straight to the console, where BepInEx passes logs through its log listeners.
        /// </summary>
        private void Write(string level, object data) => Console.WriteLine("[" + level + ":" + _source + "] " + data);
    }
}
