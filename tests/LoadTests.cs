/*
 * Checks the plugin's start-up: its log lines, the Harmony patches on DropItem and the six
 * settings in the file, and that a value edited in that file is read when a new Plugin starts. The
 * start log and file path come from the shared fixture.
 */
using System.IO;
using System.Linq;
using HarmonyLib;
using Symbiosis;
using UnityEngine;
using Xunit;

[Collection("Plugin")]
public class LoadTests
{
    private readonly PluginFixture _fixture;

    public LoadTests(PluginFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void Load_PatchesDropItemAndWritesTheSixSettings()
    {
        Assert.Equal(new[] { "Patching...", "Finished patching!", "Registering ModBehaviours...",
                "Finished registering ModBehaviours!", "Loading Config...", "Finished Loading Config!" },
            _fixture.StartLog.Split('\n').Where(l => l.Length > 0).Select(l => l.Substring(l.IndexOf(']') + 2)));

        var patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(HoarderBugAI), "DropItem"));
        Assert.Contains(patches.Prefixes, p => p.owner == Plugin.GUID && p.PatchMethod.Name == "PreDropItem");
        Assert.Contains(patches.Postfixes, p => p.owner == Plugin.GUID && p.PatchMethod.Name == "PostDropItem");

        var lines = File.ReadAllLines(PluginFixture.CfgPath);
        foreach (var setting in new[] { "Item Use = true", "Min Item Use Interval = 0", "Max Item Use Interval = 10",
                     "Item Unuse Chance = 3", "Dispersion = true", "Item Death Drop = true" })
        {
            Assert.Contains(setting, lines);
        }
    }

    [Fact]
    public void Settings_AValueEditedInTheFileIsReadOnTheNextStart()
    {
        var text = File.ReadAllText(PluginFixture.CfgPath);
        File.WriteAllText(PluginFixture.CfgPath, text.Replace("Item Use = true", "Item Use = false"));
        try
        {
            new GameObject("BepInEx").AddComponent<Plugin>();

            Assert.False(Plugin.ConfigManager.HoarderBug.ItemUse.Value);
            var item = Game.Item<TestItem>(new Vector3(300, 1, 0));
            Game.Bug(new Vector3(300, 0, 0), item);
            // 20 s is twice the default maximum interval of 10.
            Time.Advance(20);
            Assert.Empty(item.Uses);
        }
        finally
        {
            // Both are put back: the shared entry for later tests, and the file, which setting
            // Value does not rewrite in the stub.
            Plugin.ConfigManager.HoarderBug.ItemUse.Value = true;
            File.WriteAllText(PluginFixture.CfgPath, text);
        }
    }
}
