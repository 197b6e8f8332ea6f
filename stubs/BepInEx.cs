// A plain stand-in for BepInEx, the loader that hosts the plugin in the game: the plugin's attributes,
// its settings, its log and where its DLL lies.
using System;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string Name;
        public BepInPlugin(string guid, string name, string version) { Name = name; }
    }

    public class BepInDependency : Attribute
    {
        public BepInDependency(string guid) { }
    }

    public class PluginInfo
    {
        public string Location;
    }

    public class ManualLogSource
    {
        private readonly string name;
        public ManualLogSource(string name) { this.name = name; }
        public void LogInfo(object data) => System.Console.WriteLine($"[Info: {name}] {data}");
        public void LogWarning(object data) => System.Console.WriteLine($"[Warning: {name}] {data}");
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; } = new ConfigFile();
        public ManualLogSource Logger { get; }
        public PluginInfo Info { get; }

        protected BaseUnityPlugin()
        {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name);
            Info = new PluginInfo { Location = GetType().Assembly.Location };
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        /// <summary>
        /// Returns the default on each call, ignoring section, key and description; real BepInEx
        /// keeps entries in a config file and reads values already stored there.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new ConfigEntry<T> { Value = defaultValue };
    }

    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }
}
