using System;
using System.Collections.Generic;
using System.Reflection;
using REPOLib;
using REPOLib.Modules;
using SpawnConfig;
using SpawnConfig.Patches;
using SpawnConfigLateBundlesFix;

static EnemySetup Setup(string name) =>
    new EnemySetup { name = name, spawnObjects = new List<PrefabRef> { new PrefabRef { PrefabName = "Enemy - " + name } } };

// The game's director, with the enemies it ships.
EnemyDirector director = new EnemyDirector();
director.enemiesDifficulty1.Add(Setup("Slime"));
director.enemiesDifficulty2.Add(Setup("Shade"));
director.enemiesDifficulty3.Add(Setup("Golem"));
EnemyDirector.instance = director;

// A mod's late bundle registers its enemy with REPOLib, which loads before the plugin.
Enemies.RegisterEnemy(Setup("Bundle Wisp"), 2);

// BepInEx creates the plugin and Unity calls its Awake.
Plugin plugin = new Plugin();
typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

// Job 2: REPOLib has loaded every bundle.
BundleLoader.FinishLoading();

// SpawnConfig's setup, as on the director's start.
EnemyDirectorPatch.SetupOnStart(director);

// Job 3: one more enemy reaches the director, then two levels are entered.
director.enemiesDifficulty1.Add(Setup("Straggler"));
director.AmountSetup();
director.AmountSetup();

Console.WriteLine("SpawnConfig knows: " + string.Join(", ", ListManager.spawnObjectsDict.Keys));
