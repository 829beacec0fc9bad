// Stand-in for the BepInEx mod loader's plugin base and its log.
using System;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
            Version = version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    /// <summary>A plugin's config file is BepInEx/config/GUID.cfg under the working directory.</summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.GetFullPath(Path.Combine("BepInEx", "config", info.GUID + ".cfg")));
            Logger = new ManualLogSource(info.Name);
        }

        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    /// <summary>Writes each message as one console line with its level and source.</summary>
    public sealed class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogDebug(object data) => Write("Debug", data);

        private void Write(string level, object data)
        {
            // Writes each message straight to the console, unlike BepInEx, whose log sources pass
            // messages to registered log listeners that decide where each message goes.
            Console.WriteLine("[" + level + ":" + SourceName + "] " + data);
        }
    }
}
