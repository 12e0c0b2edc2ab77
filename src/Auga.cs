/*
 * The plug-in class BepInEx loads. Awake binds the settings, loads the prefabs from the bundle
 * beside the plug-in's assembly, applies every Harmony patch class of this assembly and the
 * companion add-on's patch. LogWarning and LogInfo write to the plug-in's log.
 */
using System.IO;
using System.Reflection;
using Auga.Compat;
using BepInEx;
using HarmonyLib;

namespace Auga
{
    [BepInPlugin(PluginId, "Auga", Version)]
    public class Auga : BaseUnityPlugin
    {
        public const string PluginId = "auga.ui";
        public const string Version = "1.0.0";

        private static Auga _instance;
        private Harmony _harmony;

        private void Awake()
        {
            _instance = this;
            ValConfig.Bind(Config);
            Assets.Load(Path.Combine(Path.GetDirectoryName(Info.Location), Assets.BundleName));
            _harmony = new Harmony(PluginId);
            _harmony.PatchAll(Assembly.GetExecutingAssembly());
            QuickStackStore.Apply(_harmony);
        }

        public static void LogWarning(string message) => _instance.Logger.LogWarning(message);
        public static void LogInfo(string message) => _instance.Logger.LogInfo(message);
    }
}
