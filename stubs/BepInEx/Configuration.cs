// Stand-in for the BepInEx mod loader's configuration: a config file of sections and entries,
// value ranges and keyboard shortcuts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BepInEx.Configuration
{
    /// <summary>
    /// Values read from the file are kept until an entry of that section and key is bound; Save
    /// writes the bound entries and the values that nothing has bound yet.
    /// </summary>
    public sealed class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<(string Section, string Key), ConfigEntryBase> _entries = new Dictionary<(string, string), ConfigEntryBase>();
        private readonly Dictionary<(string Section, string Key), string> _unbound = new Dictionary<(string, string), string>();

        public ConfigFile(string path)
        {
            _path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.Contains('='))
                {
                    int split = line.IndexOf('=');
                    _unbound[(section, line.Substring(0, split).Trim())] = line.Substring(split + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            if (_entries.TryGetValue((section, key), out var existing)) return (ConfigEntry<T>)existing;
            var entry = new ConfigEntry<T>(defaultValue, configDescription);
            if (_unbound.Remove((section, key), out var text)) entry.Value = (T)Read(typeof(T), text);
            _entries.Add((section, key), entry);
            return entry;
        }

        /// <summary>
        /// This stub writes only when Save is called and puts only the description above each
        /// value; BepInEx by default also saves on every Bind and every value change, and writes
        /// the setting's type and default value as comments.
        /// </summary>
        public void Save()
        {
            var lines = new List<string>();
            var all = _entries.Select(x => (x.Key, Description: x.Value.Description.Description, Text: Write(x.Value.BoxedValue)))
                .Concat(_unbound.Select(x => (x.Key, Description: (string)null, Text: x.Value)));
            foreach (var section in all.GroupBy(x => x.Key.Section).OrderBy(x => x.Key, StringComparer.Ordinal))
            {
                lines.Add("[" + section.Key + "]");
                foreach (var item in section.OrderBy(x => x.Key.Key, StringComparer.Ordinal))
                {
                    lines.Add("");
                    if (!string.IsNullOrEmpty(item.Description)) lines.Add("## " + item.Description);
                    lines.Add(item.Key.Key + " = " + item.Text);
                }
                lines.Add("");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, lines);
        }

        private static string Write(object value)
        {
            return value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Read(Type type, string text)
        {
            return type == typeof(KeyboardShortcut) ? KeyboardShortcut.Deserialize(text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigDescription description)
        {
            Description = description;
        }

        public ConfigDescription Description { get; }

        public abstract object BoxedValue { get; }
    }

    /// <summary>A value set, or read from the file, is clamped into the description's range.</summary>
    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T _value;

        internal ConfigEntry(T defaultValue, ConfigDescription description) : base(description)
        {
            Value = defaultValue;
        }

        public T Value
        {
            get => _value;
            set => _value = Description.AcceptableValues == null ? value : (T)Description.AcceptableValues.Clamp(value);
        }

        public override object BoxedValue => _value;
    }

    public sealed class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public sealed class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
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
            return MaxValue.CompareTo(value) < 0 ? MaxValue : value;
        }
    }

    /// <summary>A main key with modifiers that must be held when it goes down.</summary>
    public readonly struct KeyboardShortcut
    {
        public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
        {
            MainKey = mainKey;
            Modifiers = modifiers;
        }

        public KeyCode MainKey { get; }

        public KeyCode[] Modifiers { get; }

        public bool IsDown()
        {
            return Input.GetKeyDown(MainKey) && Modifiers.All(Input.GetKey);
        }

        /// <summary>Modifiers first, joined by " + ": "LeftControl + K".</summary>
        public override string ToString()
        {
            return string.Join(" + ", Modifiers.Append(MainKey));
        }

        /// <summary>
        /// This stub reads the last key as the main key, while BepInEx writes and reads the main
        /// key first, so text written by one is read differently by the other.
        /// </summary>
        public static KeyboardShortcut Deserialize(string text)
        {
            var keys = text.Split('+').Select(x => (KeyCode)Enum.Parse(typeof(KeyCode), x.Trim())).ToArray();
            return new KeyboardShortcut(keys[keys.Length - 1], keys.Take(keys.Length - 1).ToArray());
        }
    }
}
