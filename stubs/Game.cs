/*
 * Stand-in for the game's classes that the patches touch; patched methods are not inlined.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Imitates the game's player and clipping blocker: each fetches the capsule and rigidbody in
/// Awake, the player's FixedUpdate sets its feet on a box top cast for from the capsule's center to
/// one unit below the feet, and the clipping check is empty.
/// </summary>
public enum LMD { Environment }

public static class LayerMaskDefaults
{
    public static LayerMask Get(LMD lmd) => new(1 << 8);
}

public static class PhysicsExtensions
{
    public static Vector3 GetGravityDirection(Rigidbody rb) => Vector3.down;
}

public class MonoSingleton<T> : MonoBehaviour
{
    public static T Instance;
}

public class GroundCheck { public bool heavyFall; }

public class NewMovement : MonoSingleton<NewMovement>
{
    public float walkSpeed = 100f, jumpPower = 50f, wallJumpPower = 30f;
    public GroundCheck gc = new();
    public CapsuleCollider playerCollider;
    public Rigidbody rb;
    public bool slamStorage;

    private void Awake()
    {
        Instance = this;
        rb = GetComponent<Rigidbody>();
        playerCollider = GetComponent<CapsuleCollider>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FixedUpdate() => TryFloorSnap();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TryFloorSnap()
    {
        Bounds b = playerCollider.bounds;
        if (Physics.Raycast(b.center, Vector3.down, out RaycastHit hit, b.extents.y + 1f, LayerMaskDefaults.Get(LMD.Environment),
            QueryTriggerInteraction.Ignore))
            transform.position += Vector3.down * (hit.distance - b.extents.y);
    }
}

public class VerticalClippingBlocker : MonoBehaviour
{
    public CapsuleCollider col;
    public Rigidbody rb;
    public LayerMask lmask = LayerMaskDefaults.Get(LMD.Environment);
    public bool ceilingDetected;
    public float computedHeavyFallOffset;

    private void Awake()
    {
        col = GetComponent<CapsuleCollider>();
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate() => PerformClippingCheck(GetComponent<NewMovement>().gc.heavyFall);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PerformClippingCheck(bool heavyFall) { }
}
