// Stand-in for REPOLib: the late bundles' event and the enemies registered from them.
using System;
using System.Collections.Generic;

namespace REPOLib
{
    public static class BundleLoader
    {
        public static event Action OnAllBundlesLoaded;

        // Called once every late bundle has loaded.
        public static void FinishLoading() => OnAllBundlesLoaded?.Invoke();
    }
}

namespace REPOLib.Modules
{
    public static class Enemies
    {
        private static readonly List<(EnemySetup Setup, int Difficulty)> Registered = new List<(EnemySetup, int)>();

        // difficulty is 1, 2 or 3.
        public static void RegisterEnemy(EnemySetup setup, int difficulty)
        {
            Registered.Add((setup, difficulty));
        }

        // Adds each registered setup to EnemyDirector.instance's list of its difficulty, once.
        public static void RegisterEnemies()
        {
            EnemyDirector director = EnemyDirector.instance;
            foreach ((EnemySetup setup, int difficulty) in Registered)
            {
                List<EnemySetup> list = difficulty == 1 ? director.enemiesDifficulty1
                    : difficulty == 2 ? director.enemiesDifficulty2 : director.enemiesDifficulty3;
                if (!list.Contains(setup)) list.Add(setup);
            }
        }
    }
}
