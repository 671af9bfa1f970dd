/*
 * Replaces the ceiling clipping check for a resized player and lets the game's own method run only
 * at scale 1. It casts down from the top hemisphere centre to the bottom one and lifts the body
 * out of any surface found between them.
 */
using HarmonyLib;
using UnityEngine;

// The cast length is scaled with the player so it reaches the head of a resized player.
[HarmonyPatch(typeof(VerticalClippingBlocker), "PerformClippingCheck")]
internal static class FixClippingBlockerScale
{
    private static bool Prefix(
        VerticalClippingBlocker __instance,
        bool heavyFall,
        CapsuleCollider ___col,
        Rigidbody ___rb,
        LayerMask ___lmask,
        bool ___ceilingDetected,
        float ___computedHeavyFallOffset)
    {
        float scale = Plugin.CurrentScale;
        if (Mathf.Abs(scale - 1f) < 0.001f) return true;

        // Points up, against gravity.
        Vector3 upDir = -PhysicsExtensions.GetGravityDirection(___rb);
        Vector3 worldPos = __instance.transform.TransformPoint(___col.center);
        // Distance from the centre to each hemisphere centre: height 2, radius 0.5 and scale 3
        // give 1.5.
        float capOffset = (___col.height * 0.5f - ___col.radius) * scale;
        Vector3 topPos = worldPos + upDir * capOffset;
        Vector3 botPos = worldPos - upDir * capOffset;

        if (heavyFall && !___ceilingDetected && ___computedHeavyFallOffset > 0f)
            topPos += upDir * ___computedHeavyFallOffset;

        float dst = Vector3.Distance(topPos, botPos);
        RaycastHit hit;
        if (!Physics.Raycast(new Ray(topPos, -upDir), out hit, dst, ___lmask, QueryTriggerInteraction.Ignore))
            return false;

        float clipDepth = dst - hit.distance;
        if (clipDepth <= 0f) return false;

        // A flat floor pushes the body out by the full depth, a wall barely at all.
        float flatness = Mathf.Abs(Vector3.Dot(hit.normal, upDir));
        ___rb.position += upDir * (clipDepth * flatness);
        return false;
    }
}
