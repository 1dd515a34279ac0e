/*
 * Entry point that BepInEx loads: it requires SpawnConfig, treats REPOLib as optional, binds two
 * settings, applies the Harmony patches in this assembly and then attempts the early event hook.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System;
using UnityEngine;

namespace SpawnConfigLateBundlesFix
{
    [BepInPlugin(Guid, "SpawnConfig Late Bundles Fix", "1.1.0")]
    [BepInDependency("Index154.SpawnConfig")]
    [BepInDependency("REPOLib", BepInDependency.DependencyFlags.SoftDependency)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "local.spawnconfig.latebundlesfix";
        internal static ManualLogSource Log;
        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<bool> Verbose;

        private void Awake()
        {
            // Log and both config entries are assigned before patching and hooking, since both
            // paths read them.
            Log = Logger;
            Enabled = Config.Bind("General", "Enabled", true,
                "Activa o desactiva todo el mod. Solo hace falta en el host.");
            Verbose = Config.Bind("General", "VerboseLog", false,
                "Escribe en el log mas detalle (nombres de enemigos escaneados).");

            new Harmony(Guid).PatchAll();
            EarlyFix.Hook();

            Log.LogInfo("Loaded.");
        }
    }
}
