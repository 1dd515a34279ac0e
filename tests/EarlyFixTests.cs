/*
 * Tests the plugin's handler for REPOLib's OnAllBundlesLoaded event. Registered late-bundle
 * enemies are expected in EnemyDirector.instance's difficulty lists before SpawnConfig's setup
 * reads them. The added, nothing-left, no-director and disabled cases each have their own log line
 * or silence.
 */
using REPOLib;
using REPOLib.Modules;
using SpawnConfig;
using SpawnConfig.Patches;
using SpawnConfigLateBundlesFix;
using Xunit;

public class EarlyFixTests : PluginTestBase
{
    [Fact]
    public void LateEnemyReachesTheDirectorBeforeSpawnConfigsSetup()
    {
        Director.enemiesDifficulty1.Add(Setup("Early Base"));
        EnemySetup late = Setup("Early Late");
        Enemies.RegisterEnemy(late, 2);

        BundleLoader.FinishLoading();
        // The bundles finish first, so the setup that follows sees the late enemy in difficulty 2.
        EnemyDirectorPatch.SetupOnStart(Director);

        Assert.Contains(late, Director.enemiesDifficulty2);
        Assert.Contains("Early Late", Log.ToString());
        Assert.Contains("Early Late", ListManager.spawnObjectsDict.Keys);
    }

    [Fact]
    public void NothingLeftToAddIsLoggedAsSuch()
    {
        Enemies.RegisterEnemy(Setup("Early Twice"), 3);
        BundleLoader.FinishLoading();
        // Clearing the log leaves only the second event's output. RegisterEnemies skips setups
        // already listed, so the enemy appears once.
        Log.GetStringBuilder().Clear();

        BundleLoader.FinishLoading();

        Assert.Single(Director.enemiesDifficulty3, s => s.name == "Early Twice");
        Assert.Contains("No habia enemigos tardios que anadir.", Log.ToString());
    }

    [Fact]
    public void NoDirectorWarnsAndChangesNothing()
    {
        Enemies.RegisterEnemy(Setup("Early Orphan"), 1);
        // Director stays the test's own list, now detached from instance, so an empty list shows
        // nothing was added.
        EnemyDirector.instance = null;

        BundleLoader.FinishLoading();

        Assert.Empty(Director.enemiesDifficulty1);
        Assert.Contains("EnemyDirector.instance es null", Log.ToString());
        Assert.DoesNotContain("Fallo", Log.ToString());
    }

    [Fact]
    public void DisabledAddsNothing()
    {
        Enemies.RegisterEnemy(Setup("Early Disabled"), 1);
        Plugin.Enabled.Value = false;

        BundleLoader.FinishLoading();

        Assert.Empty(Director.enemiesDifficulty1);
        Assert.Equal("", Log.ToString());
    }
}
