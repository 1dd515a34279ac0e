/*
 * Before the director's AmountSetup runs on the host, this checks whether any prefab named in the
 * director's three difficulty lists is absent from SpawnConfig's spawnObjectsDict, and if so it
 * reruns SpawnConfig's SetupOnStart from emptied ListManager collections. Prefix calls
 * FindMissing, which walks the lists through Scan. Snapshot captures each collection first, so a
 * rerun that throws can be rolled back. GivenUp is static state shared across calls: it records
 * names still missing after a rerun, or named when a rerun failed, and Scan skips them so they do
 * not cause further reruns.
 */
using BepInEx.Logging;
using HarmonyLib;
using SpawnConfig;
using SpawnConfig.ExtendedClasses;
using SpawnConfig.Patches;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SpawnConfigLateBundlesFix
{
    // Si aparecen enemigos que a SpawnConfig le falten, repite su setup
    // completo con el director ya actualizado por este mod.
    [HarmonyPatch(typeof(EnemyDirector), "AmountSetup")]
    internal static class AmountSetupPatch
    {
        /// <summary>
        /// Prefab names that a rerun did not resolve. Nothing here ever clears the set, so it lasts
        /// for the whole process.
        /// </summary>
        private static readonly HashSet<string> GivenUp = new HashSet<string>();

        /// <summary>
        /// Priority.First puts this prefix ahead of other prefixes on AmountSetup, so the rebuilt
        /// SpawnConfig state is in place before they run.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPriority(Priority.First)]
        private static void Prefix(EnemyDirector __instance)
        {
            // Nothing happens when the mod is disabled, on a client that is neither master nor
            // singleplayer, or while SpawnConfig's setupDone flag is still false.
            if (!Plugin.Enabled.Value) return;
            if (!SemiFunc.IsMasterClientOrSingleplayer()) return;
            if (!EnemyDirectorPatch.setupDone) return;

            List<string> missing = FindMissing(__instance);
            if (missing.Count == 0) return;

            Plugin.Log.LogInfo("SpawnConfig no conoce estos enemigos, repitiendo su setup: " + string.Join(", ", missing));

            // All nine collections are copied before anything is cleared, and each Action refills
            // its own collection with the copied entries.
            List<Action> restore = new List<Action>
            {
                Snapshot(ListManager.spawnObjectsDict),
                Snapshot(ListManager.extendedSetups),
                Snapshot(ListManager.extendedSpawnObjects),
                Snapshot(ListManager.extendedGroupCounts),
                Snapshot(ListManager.loadedLevelNames),
                Snapshot(ListManager.levelNumbers),
                Snapshot(ListManager.difficulty1Counts),
                Snapshot(ListManager.difficulty2Counts),
                Snapshot(ListManager.difficulty3Counts),
            };
            // Names known before the rerun, so the names it adds can be reported afterwards.
            HashSet<string> knownBefore = new HashSet<string>(ListManager.spawnObjectsDict.Keys);

            try
            {
                // Every collection is emptied and setupDone is reset so the rerun starts from
                // empty state with the flag unset, instead of starting over old entries.
                ListManager.spawnObjectsDict.Clear();
                ListManager.extendedSetups.Clear();
                ListManager.extendedSpawnObjects.Clear();
                ListManager.extendedGroupCounts.Clear();
                ListManager.loadedLevelNames.Clear();
                ListManager.levelNumbers.Clear();
                ListManager.difficulty1Counts.Clear();
                ListManager.difficulty2Counts.Clear();
                ListManager.difficulty3Counts.Clear();
                EnemyDirectorPatch.setupDone = false;

                EnemyDirectorPatch.SetupOnStart(__instance);
            }
            catch (Exception e)
            {
                // On failure the snapshots are replayed, setupDone is forced back to true, and
                // every missing name goes into GivenUp so the next AmountSetup does not retry the
                // same failing rerun.
                Plugin.Log.LogError("Fallo al repetir el setup; restauro el estado anterior de SpawnConfig: " + e);
                foreach (Action a in restore) a();
                EnemyDirectorPatch.setupDone = true;
                foreach (string name in missing) GivenUp.Add(name);
                return;
            }

            List<string> newlyKnown = ListManager.spawnObjectsDict.Keys.Where(k => !knownBefore.Contains(k)).ToList();
            Plugin.Log.LogInfo(newlyKnown.Count > 0
                ? "SpawnConfig ahora reconoce (" + newlyKnown.Count + "): " + string.Join(", ", newlyKnown)
                : "SpawnConfig no incorporo enemigos nuevos tras repetir el setup.");

            // After a successful rerun, a second scan finds names that are still absent and gives
            // up on them. For example, if A and B were missing and only A is now in
            // spawnObjectsDict, B goes into GivenUp.
            foreach (string name in FindMissing(__instance)) GivenUp.Add(name);
        }

        /// <summary>
        /// Returns the distinct prefab names, in first-seen order, that are in neither
        /// spawnObjectsDict nor GivenUp. An empty result means no rerun.
        /// </summary>
        private static List<string> FindMissing(EnemyDirector director)
        {
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>();
            Scan(director.enemiesDifficulty1, result, seen);
            Scan(director.enemiesDifficulty2, result, seen);
            Scan(director.enemiesDifficulty3, result, seen);
            return result;
        }

        private static void Scan(List<EnemySetup> list, List<string> result, HashSet<string> seen)
        {
            if (list == null) return;
            foreach (EnemySetup es in list)
            {
                if (es == null || es.spawnObjects == null) continue;
                foreach (PrefabRef pr in es.spawnObjects)
                {
                    string name = pr.PrefabName;
                    if (string.IsNullOrEmpty(name)) continue;
                    if (Plugin.Verbose.Value) Plugin.Log.LogInfo("Enemigo escaneado: " + name);
                    if (ListManager.spawnObjectsDict.ContainsKey(name)) continue;
                    if (GivenUp.Contains(name)) continue;
                    // The seen set keeps a name that appears under two difficulties from being
                    // reported twice. A prefab used in lists 1 and 3 is listed once.
                    if (seen.Add(name)) result.Add(name);
                }
            }
        }

        /// <summary>
        /// The copy is shallow. The restore action refills the same dictionary object, so any other
        /// holder of that reference also sees the restored entries.
        /// </summary>
        private static Action Snapshot<K, V>(Dictionary<K, V> dict)
        {
            Dictionary<K, V> copy = new Dictionary<K, V>(dict);
            return () =>
            {
                dict.Clear();
                foreach (KeyValuePair<K, V> kv in copy) dict[kv.Key] = kv.Value;
            };
        }

        /// <summary>
        /// The list counterpart of the dictionary snapshot. AddRange puts the entries back in their
        /// original order.
        /// </summary>
        private static Action Snapshot<T>(List<T> list)
        {
            List<T> copy = new List<T>(list);
            return () =>
            {
                list.Clear();
                list.AddRange(copy);
            };
        }
    }
}
