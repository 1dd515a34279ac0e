/*
 * Tests the prefix that the plugin puts on EnemyDirector.AmountSetup: once SpawnConfig's setup has
 * run, an enemy that reaches the director later is expected to be taken into SpawnConfig's
 * collections on the next level entry. Each test starts from the base class's fresh director,
 * which holds one difficulty-1 enemy. It then runs or skips SpawnConfig's setup, adds enemies and
 * calls AmountSetup. Finally it checks ListManager and the console log captured by the base class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SpawnConfig;
using SpawnConfig.Patches;
using SpawnConfigLateBundlesFix;
using Xunit;

public class AmountSetupPatchTests : PluginTestBase
{
    public AmountSetupPatchTests()
    {
        // The verbose test expects this name among the scanned ones, and the other tests have it
        // as an enemy SpawnConfig already knows.
        Director.enemiesDifficulty1.Add(Setup("Level Base"));
    }

    [Fact]
    public void EnemyAddedAfterSpawnConfigsSetupIsTakenUpOnLevelEntry()
    {
        EnemyDirectorPatch.SetupOnStart(Director);
        Director.enemiesDifficulty2.Add(Setup("Level Late"));

        Director.AmountSetup();

        Assert.Contains("Level Late", ListManager.spawnObjectsDict.Keys);
        // The count of 1 is only Level Late, since Level Base was taken in by the setup already.
        Assert.Contains("SpawnConfig ahora reconoce (1): Level Late", Log.ToString());
    }

    [Fact]
    public void FailedRerunRestoresSpawnConfigAndGivesTheNamesUp()
    {
        EnemyDirectorPatch.SetupOnStart(Director);
        // The setup leaves these empty; the game's levels would fill them.
        ListManager.extendedGroupCounts.Add(1);
        ListManager.loadedLevelNames.Add("Level One");
        ListManager.levelNumbers.Add(1);
        ListManager.difficulty1Counts.Add(1);
        ListManager.difficulty2Counts.Add(2);
        ListManager.difficulty3Counts.Add(3);
        // The snapshot is taken after the level-filled lists, so the comparison also proves that a
        // failed rerun leaves those as they were.
        List<List<object>> before = Collections();
        // A setup without spawn objects makes SpawnConfig's setup throw.
        Director.enemiesDifficulty2.Add(new EnemySetup { name = "Level Broken", spawnObjects = null });
        // This enemy sits after the broken one, so a throwing rerun never reaches it, and the
        // equality check shows it was not kept half-added.
        Director.enemiesDifficulty3.Add(Setup("Level Doomed"));

        Director.AmountSetup();

        Assert.Contains("Fallo al repetir el setup", Log.ToString());
        // With setupDone still true, a later SetupOnStart returns at once and does not run again
        // on its own.
        Assert.True(EnemyDirectorPatch.setupDone);
        Assert.Equal(before, Collections());

        Log.GetStringBuilder().Clear();
        // The names from the failed run are expected to be given up, so this second level entry
        // must not attempt the rerun.
        Director.AmountSetup();
        Assert.DoesNotContain("repitiendo su setup", Log.ToString());
    }

    // Copies of the nine collections that the patch snapshots.
    private static List<List<object>> Collections() => new IEnumerable[]
    {
        ListManager.spawnObjectsDict, ListManager.extendedSetups, ListManager.extendedSpawnObjects,
        ListManager.extendedGroupCounts, ListManager.loadedLevelNames, ListManager.levelNumbers,
        ListManager.difficulty1Counts, ListManager.difficulty2Counts, ListManager.difficulty3Counts,
    }.Select(c => c.Cast<object>().ToList()).ToList();

    [Theory]
    [InlineData("disabled")]
    [InlineData("client")]
    [InlineData("before SpawnConfig's setup")]
    public void NoRerun(string when)
    {
        // In the "before SpawnConfig's setup" case, setupDone stays false as the base class reset
        // it, and the patch must not run the setup itself.
        if (when != "before SpawnConfig's setup") EnemyDirectorPatch.SetupOnStart(Director);
        Plugin.Enabled.Value = when != "disabled";
        SemiFunc.MultiplayerClient = when == "client";
        Director.enemiesDifficulty2.Add(Setup("Level Skipped " + when));

        Director.AmountSetup();

        Assert.DoesNotContain("Level Skipped " + when, ListManager.spawnObjectsDict.Keys);
        // Every skipped case must write nothing at all to the log.
        Assert.Equal("", Log.ToString());
    }

    [Fact]
    public void VerboseLogWritesScannedNames()
    {
        EnemyDirectorPatch.SetupOnStart(Director);
        Director.AmountSetup();
        // The base class sets Verbose to false, so scanned names stay out of the log.
        Assert.DoesNotContain("Enemigo escaneado", Log.ToString());

        Plugin.Verbose.Value = true;
        Director.AmountSetup();
        Assert.Contains("Enemigo escaneado: Level Base", Log.ToString());
    }
}
