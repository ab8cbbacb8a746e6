// Stand-in for the BepInEx mod loader, the plug-in's host: only the members Plugin.cs uses.
namespace BepInEx
{
    using BepInEx.Configuration;
    using BepInEx.Logging;

    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public class BepInProcess : Attribute
    {
        public BepInProcess(string processName) { }
    }

    public abstract class BaseUnityPlugin
    {
        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data) => Console.WriteLine("[Info: " + sourceName + "] " + data);
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    // Reads the plain "Key = value" lines of a cfg file; [Section] headers and # comments are passed over.
    public class ConfigFile(string path)
    {
        private readonly Dictionary<string, string> _saved = !File.Exists(path) ? new() : File.ReadLines(path)
            .Where(line => line.Contains('=') && !line.TrimStart().StartsWith('#'))
            .Select(line => line.Split('=', 2))
            .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());

        /// <summary>
        /// Here the section and description are ignored and the file is never written, unlike
        /// BepInEx, which keys entries by section plus key and saves defaults with their
        /// descriptions to the cfg file.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new()
        {
            Value = _saved.TryGetValue(key, out var saved) ? (T)Convert.ChangeType(saved, typeof(T)) : defaultValue
        };
    }
}
