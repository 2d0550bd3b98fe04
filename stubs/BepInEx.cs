/*
 * Stand-in for BepInEx 5, the plug-in loader: only the members the add-on calls. A plug-in gets
 * its logger and its config file from its BepInPlugin attribute, as the loader gives them. The
 * config file really reads and saves its .cfg file, keeps the lines no Bind has claimed in its
 * non-public OrphanedEntries, clamps values to their accepted ones and raises SettingChanged.
 * Logs go to the console and to LogEvent. The host fills Chainloader.PluginInfos itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = new System.Version(Version);
        }

        public string GUID { get; }
        public string Name { get; }
        public System.Version Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        /// <summary>
        /// This stub drops both arguments; BepInEx keeps them as the DependencyGUID and Flags
        /// properties that its chainloader reads to order and check plug-ins.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    /// <summary>
    /// Empty in this stub; BepInEx's PluginInfo carries the plug-in's metadata, its instance and
    /// its location.
    /// </summary>
    public class PluginInfo { }

    public static class Paths
    {
        /// <summary>Where plug-ins keep their .cfg files; the host sets it.</summary>
        public static string ConfigPath { get; set; } = Path.Combine("BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // A plug-in class without BepInPlugin fails here with a NullReferenceException, while
            // BepInEx throws an InvalidOperationException about the missing attribute.
            var meta = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(meta.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, meta.GUID + ".cfg"), false);
        }

        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }

    public interface IInputSystem
    {
        bool GetKey(KeyCode key);
        bool GetKeyDown(KeyCode key);
    }

    public static class UnityInput
    {
        sealed class Legacy : IInputSystem
        {
            public bool GetKey(KeyCode key) { return Input.GetKey(key); }
            public bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
        }

        public static IInputSystem Current { get; } = new Legacy();
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Only four levels here; BepInEx also has None, Fatal, Debug and All.
    /// </summary>
    public enum LogLevel { Error = 2, Warning = 4, Message = 8, Info = 16 }

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(object data, LogLevel level, object source)
        {
            Data = data;
            Level = level;
            Source = source;
        }

        public object Data { get; }
        public LogLevel Level { get; }
        public object Source { get; }
    }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public string SourceName { get; }
        public event EventHandler<LogEventArgs> LogEvent;

        public void Log(LogLevel level, object data)
        {
            // This stub's source prints for itself; in BepInEx a source only raises LogEvent, and
            // the listeners registered with its Logger do the writing.
            Console.WriteLine("[" + level.ToString().PadRight(7) + ":" + SourceName + "] " + data);
            LogEvent?.Invoke(this, new LogEventArgs(data, level, this));
        }

        public void LogInfo(object data) { Log(LogLevel.Info, data); }
        public void LogWarning(object data) { Log(LogLevel.Warning, data); }
        public void LogError(object data) { Log(LogLevel.Error, data); }
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigDefinition : IEquatable<ConfigDefinition>
    {
        /// <summary>
        /// This stub takes any text, while BepInEx throws an ArgumentException for a section or key
        /// holding characters such as =, [, ], quotes or line breaks.
        /// </summary>
        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }

        public string Section { get; }
        public string Key { get; }
        public bool Equals(ConfigDefinition other) { return other != null && other.Section == Section && other.Key == Key; }
        public override bool Equals(object obj) { return Equals(obj as ConfigDefinition); }
        public override int GetHashCode() { return (Section + "\n" + Key).GetHashCode(); }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueList<T> : AcceptableValueBase where T : IEquatable<T>
    {
        /// <summary>
        /// This stub accepts an empty list, which then makes Clamp throw; BepInEx throws an
        /// ArgumentException here when the list is empty.
        /// </summary>
        public AcceptableValueList(params T[] acceptableValues) { AcceptableValues = acceptableValues; }

        public T[] AcceptableValues { get; }

        // A value off the list becomes the first one on it.
        public override object Clamp(object value)
        {
            return value is T v && AcceptableValues.Any(a => a.Equals(v)) ? v : AcceptableValues[0];
        }
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        /// <summary>
        /// This stub does not check the order of the bounds; BepInEx throws an ArgumentException
        /// when MinValue is above MaxValue.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0) return MinValue;
            if (MaxValue.CompareTo(value) < 0) return MaxValue;
            return value;
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigFile file, ConfigDefinition definition, Type settingType, ConfigDescription description)
        {
            ConfigFile = file;
            Definition = definition;
            SettingType = settingType;
            Description = description;
        }

        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public Type SettingType { get; }
        public ConfigDescription Description { get; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue()
        {
            object v = BoxedValue;
            if (v is Color c) return ColorUtility.ToHtmlStringRGBA(c);
            if (v is bool b) return b ? "true" : "false";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Text that does not parse leaves the value as it is.</summary>
        public void SetSerializedValue(string text)
        {
            // Text that does not parse is dropped silently here, while BepInEx logs a warning
            // naming the setting and the ignored value.
            try
            {
                Color c;
                if (SettingType == typeof(Color)) BoxedValue = ColorUtility.TryParseHtmlString("#" + text, out c) ? c : BoxedValue;
                else if (SettingType.IsEnum) BoxedValue = Enum.Parse(SettingType, text, true);
                else BoxedValue = Convert.ChangeType(text, SettingType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        T value;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(file, definition, typeof(T), description)
        {
            value = Clamped(defaultValue);
        }

        T Clamped(T v)
        {
            return Description != null && Description.AcceptableValues != null ? (T)Description.AcceptableValues.Clamp(v) : v;
        }

        /// <summary>Kept within the accepted values; a change is saved and reported.</summary>
        public T Value
        {
            get { return value; }
            set
            {
                T v = Clamped(value);
                if (EqualityComparer<T>.Default.Equals(v, this.value)) return;
                this.value = v;
                ConfigFile.Changed();
            }
        }

        public override object BoxedValue { get { return Value; } set { Value = (T)value; } }
    }

    public class ConfigFile : IEnumerable<KeyValuePair<ConfigDefinition, ConfigEntryBase>>
    {
        readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new Dictionary<ConfigDefinition, ConfigEntryBase>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            Reload();
            if (saveOnInit) Save();
        }

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;
        public event EventHandler SettingChanged;

        // Lines of the file that no Bind has claimed, written back on every save.
        Dictionary<ConfigDefinition, string> OrphanedEntries { get; } = new Dictionary<ConfigDefinition, string>();

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            var def = new ConfigDefinition(section, key);
            ConfigEntryBase found;
            if (entries.TryGetValue(def, out found)) return (ConfigEntry<T>)found;
            var entry = new ConfigEntry<T>(this, def, defaultValue, configDescription);
            entries[def] = entry;
            string text;
            if (OrphanedEntries.TryGetValue(def, out text))
            {
                entry.SetSerializedValue(text);
                OrphanedEntries.Remove(def);
            }
            if (SaveOnConfigSet) Save();
            return entry;
        }

        public void Reload()
        {
            if (!File.Exists(ConfigFilePath)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                var def = new ConfigDefinition(section, line.Substring(0, eq).Trim());
                string text = line.Substring(eq + 1).Trim();
                ConfigEntryBase entry;
                if (entries.TryGetValue(def, out entry)) entry.SetSerializedValue(text);
                else OrphanedEntries[def] = text;
            }
        }

        public void Save()
        {
            var lines = entries.Values.Select(e => (e.Definition, Text: e.GetSerializedValue(), Note: e.Description != null ? e.Description.Description : null))
                .Concat(OrphanedEntries.Select(o => (Definition: o.Key, Text: o.Value, Note: (string)null)));
            var file = new StringBuilder();
            foreach (var section in lines.GroupBy(l => l.Definition.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                file.Append('[').Append(section.Key).Append("]\n\n");
                foreach (var l in section)
                {
                    // Only the description goes above a key here; BepInEx also writes # lines with
                    // the setting type, the default value and the accepted values.
                    if (!string.IsNullOrEmpty(l.Note)) file.Append("## ").Append(l.Note).Append('\n');
                    file.Append(l.Definition.Key).Append(" = ").Append(l.Text).Append("\n\n");
                }
            }
            string dir = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(ConfigFilePath, file.ToString());
        }

        internal void Changed()
        {
            if (SaveOnConfigSet) Save();
            // Listeners get EventArgs.Empty here, while BepInEx passes SettingChangedEventArgs
            // that name the changed entry.
            SettingChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<KeyValuePair<ConfigDefinition, ConfigEntryBase>> GetEnumerator() { return entries.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
