/*
 * Skips the game's floor snapping whenever the player scale is not 1.
 */
using HarmonyLib;
using UnityEngine;

[HarmonyPatch(typeof(NewMovement), "TryFloorSnap")]
internal static class SkipFloorSnapWhenScaled
{
    private static bool Prefix()
    {
        return Mathf.Abs(Plugin.CurrentScale - 1f) < 0.001f;
    }
}
