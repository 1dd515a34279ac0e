/*
 * Tries to get late-loaded enemies into the EnemyDirector as soon as REPOLib reports all bundles
 * loaded, by handling its OnAllBundlesLoaded event and calling its RegisterEnemies. Hook finds
 * both by type and member name through reflection, so this code does not link to REPOLib directly.
 * If any lookup fails, it only logs a warning and the AmountSetup prefix remains the only path.
 * The handler compares enemy setup names before and after registration to log what was added.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SpawnConfigLateBundlesFix
{
    // Se suscribe a REPOLib.BundleLoader.OnAllBundlesLoaded y registra los
    // enemigos tardios en el director. Si no es posible, AmountSetupPatch
    // hace de respaldo al entrar a un nivel.
    internal static class EarlyFix
    {
        /// <summary>
        /// Set by Hook and invoked by the handler. The handler is subscribed only when this was
        /// found.
        /// </summary>
        private static MethodInfo _registerEnemies;

        internal static void Hook()
        {
            Type bundleLoader = AccessTools.TypeByName("REPOLib.BundleLoader");
            Type enemies = AccessTools.TypeByName("REPOLib.Modules.Enemies");
            if (bundleLoader == null || enemies == null)
            {
                Plugin.Log.LogWarning("No encontre REPOLib.BundleLoader / REPOLib.Modules.Enemies. Solo funcionara la red de seguridad al entrar a un nivel.");
                return;
            }

            _registerEnemies = AccessTools.Method(enemies, "RegisterEnemies");
            EventInfo ev = bundleLoader.GetEvent("OnAllBundlesLoaded", BindingFlags.Public | BindingFlags.Static);
            if (_registerEnemies == null || ev == null)
            {
                Plugin.Log.LogWarning("REPOLib cambio (RegisterEnemies / OnAllBundlesLoaded no encontrados). Solo funcionara la red de seguridad al entrar a un nivel.");
                return;
            }

            // A null target is passed because the event is looked up as static.
            ev.AddEventHandler(null, new Action(OnAllBundlesLoaded));
            Plugin.Log.LogInfo("Suscrito a REPOLib.BundleLoader.OnAllBundlesLoaded (antes que SpawnConfig).");
        }

        private static void OnAllBundlesLoaded()
        {
            if (!Plugin.Enabled.Value) return;
            try
            {
                EnemyDirector director = EnemyDirector.instance;
                if (director == null)
                {
                    Plugin.Log.LogWarning("EnemyDirector.instance es null; se usara la red de seguridad.");
                    return;
                }

                HashSet<string> before = EnemyNames(director);
                // The static method is invoked with no arguments, and the set difference against
                // before keeps only the setups that the call introduced. Any exception, including
                // one that reflection wraps, is caught below and only logged.
                _registerEnemies.Invoke(null, null);
                List<string> added = EnemyNames(director).Where(n => !before.Contains(n)).ToList();
                if (added.Count > 0)
                    Plugin.Log.LogInfo("Enemigos tardios anadidos al director ANTES del setup de SpawnConfig (" + added.Count + "): " + string.Join(", ", added));
                else
                    Plugin.Log.LogInfo("No habia enemigos tardios que anadir.");
            }
            catch (Exception e)
            {
                Plugin.Log.LogError("Fallo la inyeccion temprana (SpawnConfig seguira normal): " + e);
            }
        }

        /// <summary>
        /// Uses each EnemySetup's object name rather than prefab names, and merges the three
        /// difficulty lists into one set so that duplicates collapse. Null lists and null entries
        /// are skipped.
        /// </summary>
        internal static HashSet<string> EnemyNames(EnemyDirector director)
        {
            HashSet<string> names = new HashSet<string>();
            AddNames(director.enemiesDifficulty1, names);
            AddNames(director.enemiesDifficulty2, names);
            AddNames(director.enemiesDifficulty3, names);
            return names;
        }

        private static void AddNames(List<EnemySetup> list, HashSet<string> names)
        {
            if (list == null) return;
            foreach (EnemySetup es in list)
                if (es != null) names.Add(es.name);
        }
    }
}
