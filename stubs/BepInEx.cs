/*
 * Stand-in for BepInEx, the plug-in loader: the plug-in base class with its Config, Logger and
 * Info, the BepInPlugin attribute, settings kept in memory (ConfigFile.Bind, ConfigEntry with
 * SettingChanged), ThreadingHelper for coroutines and Chainloader.PluginInfos. A plug-in is loaded
 * as BepInEx does it, by adding its class to a GameObject; it then stands in PluginInfos under its
 * GUID. Not BepInEx.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { GUID = guid; Name = name; Version = version; }
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public sealed class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
        public string Location { get; internal set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Info = new PluginInfo { Metadata = metadata, Instance = this, Location = GetType().Assembly.Location };
            Chainloader.PluginInfos[metadata.GUID] = Info;
            Logger = new ManualLogSource(metadata.Name);
        }

        public PluginInfo Info { get; }
        public ConfigFile Config { get; } = new ConfigFile();
        protected ManualLogSource Logger { get; }
    }

    public sealed class ThreadingHelper : MonoBehaviour
    {
        private static ThreadingHelper _instance;
        public static ThreadingHelper Instance => _instance ? _instance : _instance = new GameObject("BepInEx_ThreadingHelper").AddComponent<ThreadingHelper>();
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigFile
    {
        private readonly Dictionary<(string, string), object> _entries = new Dictionary<(string, string), object>();

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // A default here is never read from a file; BepInEx binds the value saved in the
            // plug-in's config file where one exists.
            if (!_entries.TryGetValue((section, key), out object entry))
                _entries[(section, key)] = entry = new ConfigEntry<T>(defaultValue, description);
            return (ConfigEntry<T>)entry;
        }
    }

    public sealed class ConfigEntry<T>
    {
        private T _value;
        internal ConfigEntry(T value, string description) { _value = value; Description = description; }
        public string Description { get; }
        public event EventHandler SettingChanged;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        private readonly string _name;
        public ManualLogSource(string name) => _name = name;
        /// <summary>
        /// Logs go straight to the console here; BepInEx hands them to its log listeners instead.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine($"[Info   :{_name}] {data}");
        public void LogWarning(object data) => Console.WriteLine($"[Warning:{_name}] {data}");
    }
}
