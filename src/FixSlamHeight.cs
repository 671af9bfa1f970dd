/*
 * After every physics step during a slam by a resized player, casts down from the collider centre
 * against environment layers.
 */
using HarmonyLib;
using UnityEngine;

// Cast from the collider and push the player down onto the ground.
[HarmonyPatch(typeof(NewMovement), "FixedUpdate")]
internal static class FixSlamHeight
{
    private static void Postfix(NewMovement __instance)
    {
        if (Mathf.Abs(Plugin.CurrentScale - 1f) < 0.001f) return;
        if (__instance.gc == null || !__instance.gc.heavyFall) return;

        CapsuleCollider col = __instance.playerCollider;
        if (col == null) return;
        Physics.SyncTransforms();
        Bounds b = col.bounds;

        RaycastHit hit;
        // The cast reaches at least 2 units, or half the collider height plus 1.
        if (Physics.Raycast(b.center, Vector3.down, out hit, Mathf.Max(b.extents.y + 1f, 2f),
            LayerMaskDefaults.Get(LMD.Environment), QueryTriggerInteraction.Ignore))
        {
            float gap = hit.distance - b.extents.y;
            // The gap is the space between the collider bottom and the ground; 0.05 more makes
            // sure of contact.
            if (gap > 0f) __instance.transform.position += Vector3.down * (gap + 0.05f);
        }
    }
}
