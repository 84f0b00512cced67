using System;
using System.IO;
using UnityEngine;
using Xunit;
using Device = com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobPlugin;

// the scripts keep static singletons
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts as a fresh app on a new device, with its own PlayerPrefs file, and reads what was printed
public abstract class SceneTest
{
    private readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Engine.DestroyObjects(true);
        Device.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "GDPRAdmobPlugin.Tests.PlayerPrefs.json");
        // All tests share this one file, so clear what the previous test saved.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        // An empty reader makes any console read return at once instead of waiting for typed
        // input.
        Console.SetIn(new StringReader(""));
    }

    protected string Output { get { return output.ToString(); } }
}
