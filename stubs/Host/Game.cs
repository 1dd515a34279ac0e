// Stand-in for the game's own classes that the plugin and SpawnConfig use.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PrefabRef
{
    public string PrefabName { get; set; }
}

public class EnemySetup : ScriptableObject
{
    public List<PrefabRef> spawnObjects = new List<PrefabRef>();
}

public class EnemyDirector : MonoBehaviour
{
    public static EnemyDirector instance;
    public List<EnemySetup> enemiesDifficulty1 = new List<EnemySetup>();
    public List<EnemySetup> enemiesDifficulty2 = new List<EnemySetup>();
    public List<EnemySetup> enemiesDifficulty3 = new List<EnemySetup>();

    // Called on entering a level; empty here, it is what the plugin's prefix patches.
    // NoInlining keeps the call a real call, so the patch is always reached.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AmountSetup() { }
}

public static class SemiFunc
{
    // Set by a caller when this machine is a client in someone else's multiplayer game.
    public static bool MultiplayerClient;

    public static bool IsMasterClientOrSingleplayer() => !MultiplayerClient;
}
