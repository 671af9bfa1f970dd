/*
 * One test a job, joined as the example joins it; one class, as the stand-ins are static.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using PluginConfig.API;
using UnityEngine;
using Xunit;

public class PlayerSizeTests : IDisposable
{
    private readonly Plugin plugin = Host.LoadPlugin();
    private NewMovement player = Host.LoadScene();

    public PlayerSizeTests() => plugin.Run("Update");

    public void Dispose() => new Harmony(Host.Guid).UnpatchAll(Host.Guid);

    /// <summary>
    /// Enter alone only stores the value, and Resize shows CurrentScale still 1 after it; the
    /// Update applies it.
    /// </summary>
    private void Set(string guid, string value)
    {
        Host.Enter(guid, value);
        plugin.Run("Update");
    }

    private float Feet => Host.Feet(player);

    private (float, float, float, float) State => (player.transform.localScale.x, player.walkSpeed, player.jumpPower, player.wallJumpPower);

    [Fact]
    public void Load()
    {
        Assert.True(Harmony.HasAnyPatches(Host.Guid));
        var pc = PluginConfigurator.configurators[Host.Guid];
        string icon = AppContext.BaseDirectory + "icon.png";
        Assert.Equal(("Player Size", "file:///" + icon), (pc.displayName, pc.iconUrl));
        Assert.Equal(["Enabled: True", "Player scale: 1", "Scale stats, with size: True"], pc.rootPanel.fields.Values.Select(f => f.displayName + ": " + f));

        var log = new StringWriter();
        Console.SetOut(log);
        // The icon is moved aside and back before asserting, so a failed match does not leave it
        // missing.
        File.Move(icon, icon + "~");
        Host.LoadPlugin();
        File.Move(icon + "~", icon);
        Assert.Matches(@"Warning:PlayerSize\] icon.png not found.*\n.*PlayerSize loaded", log.ToString());
    }

    [Fact]
    public void Resize()
    {
        Host.Enter("field_scale", "3");
        Assert.Equal(1f, Plugin.CurrentScale);
        plugin.Run("Update");
        Assert.Equal((3f, 3f, 0f, 1f), (Plugin.CurrentScale, player.transform.localScale.x, Feet, Camera.main.transform.lossyScale.x));
        // With the setting unchanged, Update is expected to leave a reset scale alone.
        player.transform.localScale = Vector3.one;
        plugin.Run("Update");
        Assert.Equal(1f, player.transform.localScale.x);
    }

    [Fact]
    public void ScaleStats()
    {
        // The expected values are three times the game's 100, 50 and 30, since √9 = 3. Setting 4
        // first shows they come from the base; scaling the 4's values of 200, 100 and 60 again
        // would give 600.
        Set("field_scale", "4");
        Set("field_scale", "9");
        Assert.Equal((9f, 300f, 150f, 90f), State);
        Set("field_motion_on", "false");
        Assert.Equal((9f, 100f, 50f, 30f), State);
    }

    [Fact]
    public void TurnOff()
    {
        Set("field_scale", "4");
        Set("field_enabled", "false");
        Assert.Equal((1f, 100f, 50f, 30f), State);
    }

    [Fact]
    public void SceneLoad()
    {
        Set("field_scale", "4");
        player = Host.LoadScene();
        // A new player's walk of 10 is expected to become 20, twice its own value at scale 4,
        // while jump and wall jump double from the defaults.
        player.walkSpeed = 10f;
        plugin.Run("Update");
        Assert.Equal((4f, 20f, 100f, 60f), State);
    }

    [Fact]
    public void ClippingCheck()
    {
        // At scale 1 the game's own, empty check runs.
        Host.Clip(player);
        Assert.Equal(-1f, Feet);
        // A ledge that only a heavy fall's longer cast meets.
        new GameObject { transform = { position = new(0f, 3f, 0f) } }.AddComponent<BoxCollider>();
        player.GetComponent<VerticalClippingBlocker>().computedHeavyFallOffset = 2f;
        Set("field_scale", "4");
        foreach (float feet in new[] { -2f, 1.5f })
        {
            Host.Clip(player);
            Assert.Equal(feet, Feet, 4);
            // Set after the first pass, so the second Clip runs with a heavy fall.
            player.gc.heavyFall = true;
        }
    }

    [Fact]
    public void SlamLanding()
    {
        Set("field_scale", "4");
        Host.Slam(player);
        Assert.Equal(-0.05f, Feet, 4);
    }

    [Fact]
    public void SlamSpeed()
    {
        Set("field_scale", "4");
        Host.Slam(player);
        Assert.Equal(-200f, player.rb.velocity.y);
        player.rb.velocity = default;
        player.slamStorage = true;
        player.Run("Update");
        Assert.Equal(0f, player.rb.velocity.y);
    }

    [Fact]
    public void FloorSnap()
    {
        Set("field_scale", "2");
        player.transform.position += Vector3.up;
        player.Run("FixedUpdate");
        // Unpatched, the snap would reach the floor: with center 3, extents 2 and reach 3, the top
        // is hit at distance 3 and the feet drop to 0.
        Assert.Equal(1f, Feet);
        Set("field_scale", "1");
        // With feet at 1 and scale 1, the stub's snap casts from 2 with reach 2 and drops the feet
        // 1 onto the floor.
        player.Run("FixedUpdate");
        Assert.Equal(0f, Feet);
    }
}
