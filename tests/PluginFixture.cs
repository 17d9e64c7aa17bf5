using System;
using System.Collections.Generic;
using System.IO;
using BepInEx.Configuration;
using Symbiosis;
using Unity.Netcode;
using UnityEngine;
using Xunit;

/// <summary>Loads the mod once for the whole run, as BepInEx does, with a fresh settings file.</summary>
public sealed class PluginFixture
{
    /// <summary>
    /// Deleting this file before loading means the plugin starts from a settings file it writes
    /// fresh, not one left by an earlier run.
    /// </summary>
    public static readonly string CfgPath = Path.Combine("BepInEx", "config", "normetix.Symbiosis.cfg");

    public readonly string StartLog;

    public PluginFixture()
    {
        if (File.Exists(CfgPath))
        {
            File.Delete(CfgPath);
        }

        // Console output is redirected only while the plugin component is created, so StartLog
        // holds just what startup printed.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            new GameObject("BepInEx").AddComponent<Plugin>();
        }
        finally
        {
            // Restoring in finally puts the console back even if creating the plugin throws.
            Console.SetOut(console);
        }

        StartLog = log.ToString();
        // StartOfRound is created after the console is restored, so nothing it prints reaches
        // StartLog.
        new GameObject("StartOfRound").AddComponent<StartOfRound>();
    }
}

/// <summary>
/// xUnit gives every test class marked with the "Plugin" collection one shared PluginFixture
/// instance.
/// </summary>
[CollectionDefinition("Plugin")]
public sealed class PluginCollection : ICollectionFixture<PluginFixture>
{
}

/// <summary>A game item that records the buttonDown of each activation.</summary>
public sealed class TestItem : GrabbableObject
{
    public readonly List<bool> Uses = new List<bool>();

    /// <summary>
    /// Only buttonDown is recorded; the used argument is ignored.
    /// </summary>
    public override void ItemActivate(bool used, bool buttonDown = true) => Uses.Add(buttonDown);
}

/// <summary>Makes game objects as the game does; each test has its own nest.</summary>
public static class Game
{
    public static T Item<T>(Vector3 at) where T : GrabbableObject
    {
        var gameObject = new GameObject(typeof(T).Name);
        gameObject.AddComponent<NetworkObject>();
        var item = gameObject.AddComponent<T>();
        item.itemProperties = new Item { name = gameObject.name };
        item.transform.position = at;
        return item;
    }

    public static HoarderBugAI Bug(Vector3 nest, GrabbableObject item = null)
    {
        var bug = new GameObject("HoarderBug").AddComponent<HoarderBugAI>();
        bug.nestPosition = nest;
        bug.transform.position = nest;
        // With no item the bug holds nothing; otherwise the item is wrapped as its held item.
        bug.heldItem = item == null ? null : new HoarderBugItem { itemGrabbableObject = item };
        // Start is called by hand after the nest and held item are set, so it sees them.
        bug.Start();
        return bug;
    }

    public static void With<T>(ConfigEntry<T> entry, T value, Action action)
    {
        var old = entry.Value;
        entry.Value = value;
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally returns the setting to its old value even when the action
            // throws.
            entry.Value = old;
        }
    }
}
