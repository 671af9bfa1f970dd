/*
 * Adds a settings panel for turning resizing on or off, choosing a player scale and choosing
 * whether movement stats scale with size. Any setting change or scene load only sets a dirty flag,
 * and the next Update applies the scale and stats once. The static CurrentScale and MotionMul
 * values are what the Harmony patches read. Speeds are always recomputed from base values captured
 * per player instance, so repeated applies never compound.
 */
using BepInEx;
using HarmonyLib;
using PluginConfig.API;
using PluginConfig.API.Fields;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[BepInPlugin("playersize.ultrakill", "PlayerSize", "0.1.0")]
[BepInDependency("com.eternalUnion.pluginConfigurator")]
public class Plugin : BaseUnityPlugin
{
    /// <summary>
    /// Read by every patch; a value within 0.001 of 1 makes the patches fall back to the game's own
    /// behaviour.
    /// </summary>
    public static float CurrentScale = 1f;
    /// <summary>
    /// Square root of the scale, so a scale of 4 gives 2 and walk, jump and slam speeds double.
    /// </summary>
    public static float MotionMul = 1f;
    /// <summary>
    /// Captured the first time each player instance is seen and then used as the base for every
    /// multiplier.
    /// </summary>
    private float origWalk;
    private float origJump;
    private float origWallJump;

    private BoolField enabledField = null;
    private BoolField motionToggle = null;
    private FloatField scaleField = null;

    /// <summary>
    /// Groups several changes in one frame into a single ApplyAll call.
    /// </summary>
    private bool dirty;
    private NewMovement trackedPlayer = null;

    private void Awake()
    {
        new Harmony("playersize.ultrakill").PatchAll();

        var pc = PluginConfigurator.Create("Player Size", "playersize.ultrakill");
        string iconPath = Path.Combine(Path.GetDirectoryName(Info.Location), "icon.png");
        if (File.Exists(iconPath))
            pc.SetIconWithURL("file:///" + iconPath.Replace('\\', '/'));
        else
            Logger.LogWarning("icon.png not found next to the plugin dll: " + iconPath);

        enabledField = new BoolField(pc.rootPanel, "Enabled", "field_enabled", true);
        scaleField = new FloatField(pc.rootPanel, "Player scale", "field_scale", 1f, 0.001f, 1000f);
        motionToggle = new BoolField(pc.rootPanel, "Scale stats, with size", "field_motion_on", true);

        enabledField.onValueChange += _ => dirty = true;
        scaleField.onValueChange += _ => dirty = true;
        motionToggle.onValueChange += _ => dirty = true;

        // A new scene brings a new player and camera, which must be scaled again.
        SceneManager.sceneLoaded += (_, __) => dirty = true;

        Logger.LogInfo("PlayerSize loaded");
    }

    private void Update()
    {
        if (!dirty) return;
        dirty = false;
        ApplyAll();
    }

    private void ApplyAll()
    {
        bool active = enabledField.value;
        // When disabled the scale is forced to 1, which restores normal size.
        float scale = active ? scaleField.value : 1f;
        MotionMul = (active && motionToggle.value) ? Mathf.Sqrt(scale) : 1f;

        ApplyScale(scale);
        ApplyStats(MotionMul);
    }

    private void ApplyStats(float mul)
    {
        NewMovement nm = MonoSingleton<NewMovement>.Instance;
        if (nm == null) return;
        if (nm != trackedPlayer)
        {
            trackedPlayer = nm;
            origWalk = nm.walkSpeed;
            origJump = nm.jumpPower;
            origWallJump = nm.wallJumpPower;
        }
        nm.walkSpeed = origWalk * mul;
        nm.jumpPower = origJump * mul;
        nm.wallJumpPower = origWallJump * mul;
    }

    private void ApplyScale(float s)
    {
        CurrentScale = s;

        NewMovement nm = MonoSingleton<NewMovement>.Instance;
        if (nm == null) return;

        Collider col = nm.GetComponent<Collider>();
        // Records the feet height before resizing so it can be restored afterwards.
        float keepY = col != null ? col.bounds.min.y : 0f;

        nm.transform.localScale = Vector3.one * s;

        // keep the feet on the ground
        if (col != null)
        {
            // Pushes the new transform scale into physics so the bounds read next match the new
            // size.
            Physics.SyncTransforms();
            // If the feet were at y 0 and grow down to y -1 after scaling, the player is lifted by
            // 1.
            nm.transform.position += Vector3.up * (keepY - col.bounds.min.y);
        }

        Camera cam = Camera.main;
        if (cam == null) return;
        float parentScale = cam.transform.parent != null ? cam.transform.parent.lossyScale.x : 1f;
        // Cancels the parent's scale so the camera's world scale stays 1, for example 0.5 under a
        // parent scaled by 2; only the x component is read.
        cam.transform.localScale = Vector3.one / parentScale;
    }
}
