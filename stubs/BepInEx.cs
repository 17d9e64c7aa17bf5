// Stand-in for the BepInEx mod loader: the plugin base with its logger and its settings file
// (BepInEx/config/<GUID>.cfg under the working directory), the plugin attributes and console logging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = Logging.Logger.CreateLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }

        public ConfigFile Config { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Version is dropped here; BepInEx keeps it on the attribute.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        /// <summary>
        /// The GUID is ignored here, so nothing orders or checks loading; BepInEx uses it to load
        /// dependencies first.
        /// </summary>
        public BepInDependency(string DependencyGUID)
        {
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string _sourceName;

        public ManualLogSource(string sourceName) => _sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{_sourceName}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error  :{_sourceName}] {data}");
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new ManualLogSource(sourceName);
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// A settings file of [section] headers and "key = value" lines. Values found in the file when it is
    /// opened win over the defaults; every Bind writes all bound entries back with their descriptions and defaults.
    /// </summary>
    public class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<(string, string), string> _stored = new Dictionary<(string, string), string>();
        private readonly List<(string section, string text)> _entries = new List<(string, string)>();

        public ConfigFile(string configPath)
        {
            _path = configPath;
            if (!File.Exists(_path))
            {
                return;
            }

            var section = "";
            foreach (var raw in File.ReadAllLines(_path))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                }
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    var split = line.IndexOf('=');
                    _stored[(section, line.Substring(0, split).Trim())] = line.Substring(split + 1).Trim();
                }
            }
        }

        /// <summary>
        /// A second Bind of the same section and key adds another entry and file line here; BepInEx
        /// returns the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { Value = defaultValue };
            if (_stored.TryGetValue((section, key), out var text))
            {
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }

            _entries.Add((section, $"## {description}\n# Setting type: {typeof(T).Name}\n" +
                                   $"# Default value: {Format(defaultValue)}\n{key} = {Format(entry.Value)}\n\n"));
            Save();
            return entry;
        }

        private void Save()
        {
            var text = new StringBuilder();
            var section = (string)null;
            foreach (var entry in _entries)
            {
                if (entry.section != section)
                {
                    section = entry.section;
                    text.Append($"[{section}]\n\n");
                }

                text.Append(entry.text);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, text.ToString());
        }

        private static string Format(object value) =>
            value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T>
    {
        /// <summary>
        /// Setting Value only stores it here: the file is not rewritten and no change event fires,
        /// while BepInEx saves on set by default.
        /// </summary>
        public T Value { get; set; }
    }
}
