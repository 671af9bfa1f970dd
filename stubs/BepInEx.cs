/*
 * Stand-in for the BepInEx plugin loader; Logger writes to the console.
 */
using System;
using UnityEngine;

namespace BepInEx;

/// <summary>
/// Imitates BepInEx; a plugin's logger takes the Name from the plugin's own BepInPlugin attribute.
/// </summary>
public class BepInPlugin : Attribute
{
    public string Name;
    public BepInPlugin(string guid, string name, string version) => Name = name;
}

public class BepInDependency : Attribute
{
    public BepInDependency(string guid) { }
}

public class PluginInfo { public string Location; }

public class BaseUnityPlugin : MonoBehaviour
{
    protected ManualLogSource Logger;
    public PluginInfo Info;

    protected BaseUnityPlugin()
    {
        Info = new() { Location = GetType().Assembly.Location };
        Logger = new ManualLogSource(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name);
    }
}

public class ManualLogSource(string name)
{
    public void LogInfo(object data) => Console.WriteLine($"[Info:{name}] {data}");
    public void LogWarning(object data) => Console.WriteLine($"[Warning:{name}] {data}");
}
