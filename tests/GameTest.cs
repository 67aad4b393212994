using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through host/'s scene and input, over a fresh data folder, with no
/// server unless the test starts one.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected string data = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        // A closed port on this machine: every request fails at once.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        Start();
    }

    // The game's statics as a new process has them, before anything ran.
    static readonly Dictionary<FieldInfo, object> firstValues = typeof(DominoManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t =>
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        })
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    /// <summary>
    /// A start of the game as a new process would make it: its statics back to their first values
    /// (a new empty list for a list), then the scene, and its first frame.
    /// </summary>
    protected void Start()
    {
        foreach (KeyValuePair<FieldInfo, object> field in firstValues)
        {
            field.Key.SetValue(null, field.Value is IList && !(field.Value is Array) ? Activator.CreateInstance(field.Key.FieldType) : field.Value);
        }
        Scene.Build();
        Play("frames 1");
    }

    protected static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>
    /// Makes the player premium as a player does: the store pays this once, and the upgrade is
    /// bought from the upgrade dialog that Save shows a free player.
    /// </summary>
    protected static void BuyUpgrade()
    {
        UnityPurchasing.standInPays = true;
        Play("call DialogManager ShowSaveDialog", "call StoreManager BuyUpgrade", "call DialogManager HideMessagesDialog");
        UnityPurchasing.standInPays = false;
    }

    protected static DominoManager dm
    {
        get { return DominoManager.dm; }
    }

    protected static Transform[] Dominoes()
    {
        return dm.dominoesObject.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    public virtual void Dispose()
    {
        UnityPurchasing.standInPays = false;
    }
}
