// Stand-in for the SpawnConfig mod: its collections and the setup that fills them from the director.
using System.Collections.Generic;
using SpawnConfig.ExtendedClasses;

namespace SpawnConfig
{
    public static class ListManager
    {
        public static Dictionary<string, PrefabRef> spawnObjectsDict = new Dictionary<string, PrefabRef>();
        public static List<ExtendedEnemySetup> extendedSetups = new List<ExtendedEnemySetup>();
        public static List<ExtendedSpawnObject> extendedSpawnObjects = new List<ExtendedSpawnObject>();
        public static List<int> extendedGroupCounts = new List<int>();
        public static List<string> loadedLevelNames = new List<string>();
        public static List<int> levelNumbers = new List<int>();
        public static List<int> difficulty1Counts = new List<int>();
        public static List<int> difficulty2Counts = new List<int>();
        public static List<int> difficulty3Counts = new List<int>();
    }
}

namespace SpawnConfig.ExtendedClasses
{
    public class ExtendedEnemySetup
    {
        public string name;
        public int difficulty;
    }

    public class ExtendedSpawnObject
    {
        public string name;
    }
}

namespace SpawnConfig.Patches
{
    public static class EnemyDirectorPatch
    {
        public static bool setupDone;

        // Fills the collections once from the director's three lists; spawnObjects is walked
        // without null checks, so a setup without them throws.
        public static void SetupOnStart(EnemyDirector director)
        {
            if (setupDone) return;
            Add(director.enemiesDifficulty1, 1);
            Add(director.enemiesDifficulty2, 2);
            Add(director.enemiesDifficulty3, 3);
            setupDone = true;
        }

        private static void Add(List<EnemySetup> setups, int difficulty)
        {
            foreach (EnemySetup setup in setups)
            {
                ListManager.extendedSetups.Add(new ExtendedEnemySetup { name = setup.name, difficulty = difficulty });
                foreach (PrefabRef spawnObject in setup.spawnObjects)
                {
                    if (ListManager.spawnObjectsDict.TryAdd(spawnObject.PrefabName, spawnObject))
                        ListManager.extendedSpawnObjects.Add(new ExtendedSpawnObject { name = spawnObject.PrefabName });
                }
            }
        }
    }
}
