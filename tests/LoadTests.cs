/*
 * Checks what the base class's single Awake call did: default settings, a prefix owned by the
 * plugin's Guid on AmountSetup, the bundle-event hook, and "Loaded." as the last line logged.
 */
using HarmonyLib;
using SpawnConfigLateBundlesFix;
using Xunit;

public class LoadTests : PluginTestBase
{
    [Fact]
    public void AwakeBindsSettingsPatchesAmountSetupAndHooksTheBundleEvent()
    {
        Assert.True(Plugin.Enabled.Value);
        Assert.False(Plugin.Verbose.Value);
        Patches patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(EnemyDirector), "AmountSetup"));
        Assert.Contains(patches.Prefixes, p => p.owner == Plugin.Guid);
        Assert.Contains("Suscrito a REPOLib.BundleLoader.OnAllBundlesLoaded", LoadLog);
        Assert.EndsWith("Loaded." + System.Environment.NewLine, LoadLog);
    }
}
