// Stand-in for BepInEx: the plugin attributes, the plugin base class and its config file. No
// chainloader: whoever starts a plugin adds it to a GameObject, as BepInEx does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        /// <summary>
        /// Both arguments are dropped in this stub; BepInEx keeps them and will not load a plugin
        /// whose hard dependency is missing.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    public static class Paths
    {
        public static string ConfigPath = Path.Combine("BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        /// <summary>The plugin's settings, in &lt;GUID&gt;.cfg under Paths.ConfigPath.</summary>
        public ConfigFile Config { get; }

        protected BaseUnityPlugin() =>
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
    }
}

namespace BepInEx.Configuration
{
    /// <summary>A settings file of "[Section]" headers, "## description" comments and "Key = Value" lines.</summary>
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), string> stored = new();
        private readonly List<ConfigEntryBase> entries = new();
        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigFile(string configPath)
        {
            ConfigFilePath = Path.GetFullPath(configPath);
            if (!File.Exists(ConfigFilePath))
                return;
            string section = "";
            foreach (var line in File.ReadAllLines(ConfigFilePath).Select(line => line.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line[1..^1];
                else if (!line.StartsWith("#") && equals > 0)
                    stored[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }
        }

        /// <summary>Takes the value already in the file, if it parses, else the default; then saves once.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            // Binding the same section and key twice adds a second entry in this stub, while
            // BepInEx hands back the entry already bound when its type matches.
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, configDescription);
            entries.Add(entry);
            if (stored.TryGetValue((section, key), out var text))
                entry.SetSerializedValue(text);
            if (SaveOnConfigSet)
                Save();
            return entry;
        }

        public void Save()
        {
            var text = new StringBuilder();
            // Only bound entries and their descriptions are written, so a key in the file that
            // nothing binds is lost on the next save; BepInEx keeps such orphaned entries and also
            // writes the setting type, default value and acceptable range above each entry.
            foreach (var section in entries.GroupBy(entry => entry.Section))
            {
                text.AppendLine($"[{section.Key}]").AppendLine();
                foreach (var entry in section)
                    text.AppendLine($"## {entry.Description.Description}").AppendLine($"{entry.Key} = {entry.GetSerializedValue()}").AppendLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, text.ToString());
        }
    }

    public abstract class ConfigEntryBase
    {
        public string Section { get; protected set; }
        public string Key { get; protected set; }
        public ConfigDescription Description { get; protected set; }
        public abstract string GetSerializedValue();
        public abstract void SetSerializedValue(string text);
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        private T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, ConfigDescription description)
        {
            this.file = file;
            Section = section;
            Key = key;
            Description = description;
            value = defaultValue;
        }

        /// <summary>Kept within the acceptable values; written to the file at once when SaveOnConfigSet is on.</summary>
        public T Value
        {
            get => value;
            set
            {
                this.value = Clamp(value);
                if (file.SaveOnConfigSet)
                    file.Save();
            }
        }

        private T Clamp(T candidate) => (T)(Description.AcceptableValues?.Clamp(candidate) ?? candidate);

        public override string GetSerializedValue() => Convert.ToString(value, CultureInfo.InvariantCulture);

        public override void SetSerializedValue(string text)
        {
            try
            {
                value = Clamp((T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException) { }
        }
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue { get; }
        public T MaxValue { get; }

        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        /// <summary>A value outside the range is brought to its nearest end.</summary>
        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0)
                return MinValue;
            return MaxValue.CompareTo(value) < 0 ? MaxValue : value;
        }
    }
}
