using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using REPOLib;
using SpawnConfig.Patches;
using SpawnConfigLateBundlesFix;
using Xunit;

// The plugin, the game and SpawnConfig keep their state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PluginTestBase
{
    protected static readonly string LoadLog;
    protected readonly StringWriter Log = new StringWriter();
    protected readonly EnemyDirector Director = new EnemyDirector();

    // Once, as the loader does it; REPOLib is loaded first, as BepInEx does.
    static PluginTestBase()
    {
        _ = typeof(BundleLoader).Assembly;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Plugin plugin = new Plugin();
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
        LoadLog = log.ToString();
    }

    protected PluginTestBase()
    {
        Console.SetOut(Log);
        Plugin.Enabled.Value = true;
        Plugin.Verbose.Value = false;
        SemiFunc.MultiplayerClient = false;
        EnemyDirectorPatch.setupDone = false;
        EnemyDirector.instance = Director;
    }

    // Names are unique to each test: REPOLib's registrations and the given-up names outlive it.
    protected static EnemySetup Setup(string name) =>
        new EnemySetup { name = name, spawnObjects = new List<PrefabRef> { new PrefabRef { PrefabName = name } } };
}
