/*
 * While slamming with scaled stats, sets the velocity each frame to 100 along gravity times
 * MotionMul, unless slam storage is set.
 */
using HarmonyLib;
using UnityEngine;

[HarmonyPatch(typeof(NewMovement), "Update")]
internal static class ScaledSlamSpeed
{
    private static void Postfix(NewMovement __instance, bool ___slamStorage)
    {
        float mul = Plugin.MotionMul;
        if (Mathf.Abs(mul - 1f) < 0.001f) return;
        if (__instance.gc == null || !__instance.gc.heavyFall || ___slamStorage) return;

        __instance.rb.velocity = PhysicsExtensions.GetGravityDirection(__instance.rb) * 100f * mul;
    }
}
