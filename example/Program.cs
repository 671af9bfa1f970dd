/*
 * Does the host's part through the stand-ins in stubs/; each GUID=VALUE argument is a player's entry.
 */
using System;
using PluginConfig.API;
using UnityEngine;
using UnityEngine.SceneManagement;

// Drives the plugin as the game would: it loads the plugin and a scene, then hands each GUID=VALUE
// argument to the matching settings field, with an Update after each entry. It then prints the
// settings, the player's size and stats, slams and clips the player while printing feet height,
// and loads a fresh scene.
Plugin plugin = Host.LoadPlugin();
NewMovement player = Host.LoadScene();
plugin.Run("Update");
foreach (string arg in args)
{
    // For field_scale=4 the entry is [field_scale, 4]; an argument with no '=' has no entry[1] and
    // throws.
    string[] entry = arg.Split('=');
    Host.Enter(entry[0], entry[1]);
    plugin.Run("Update");
}
var pc = PluginConfigurator.configurators[Host.Guid];
Console.WriteLine(pc.displayName + ", icon " + pc.iconUrl);
foreach (var field in pc.rootPanel.fields.Values) Console.WriteLine($"  {field.displayName}: {field}");
Console.WriteLine($"Scale {player.transform.localScale.x}, feet {Host.Feet(player)}, camera {Camera.main.transform.lossyScale.x}, " +
    $"walk {player.walkSpeed}, jump {player.jumpPower}, wall jump {player.wallJumpPower}");
Host.Slam(player);
Console.WriteLine($"Slam: feet {Host.Feet(player)}, velocity {player.rb.velocity.y}");
Host.Clip(player);
Console.WriteLine($"Clip: feet {Host.Feet(player)}");
// LoadScene empties the box list and builds a new player, so the plugin's Update must resize this
// one too.
player = Host.LoadScene();
plugin.Run("Update");
Console.WriteLine($"New scene: scale {player.transform.localScale.x}, walk {player.walkSpeed}");

public static class Host
{
    public const string Guid = "playersize.ultrakill";

    public static Plugin LoadPlugin() => new GameObject().AddComponent<Plugin>();

    // A floor with its top at 0; the player on it, the camera its child.
    public static NewMovement LoadScene()
    {
        SceneManager.LoadScene("Level");
        new GameObject { transform = { position = Vector3.down / 2f, localScale = new(99f, 1f, 99f) } }
            .AddComponent<BoxCollider>();
        var body = new GameObject { transform = { position = Vector3.up } };
        // The Rigidbody and the capsule go on first, because AddComponent runs Awake at once, and
        // the Awake methods of the blocker and of NewMovement look both of them up then.
        body.AddComponent<Rigidbody>();
        body.AddComponent<CapsuleCollider>();
        body.AddComponent<VerticalClippingBlocker>();
        new GameObject { transform = { parent = body.transform } }.AddComponent<Camera>();
        return body.AddComponent<NewMovement>();
    }

    public static void Enter(string guid, string value) => PluginConfigurator.configurators[Guid].rootPanel.fields[guid].Enter(value);

    public static void Slam(NewMovement player)
    {
        // Lifts the player so the feet sit at 0.5, half a unit above the floor, before the
        // heavy-fall frame.
        player.transform.position += Vector3.up * (0.5f - Feet(player));
        player.gc.heavyFall = true;
        player.Run("FixedUpdate");
        player.Run("Update");
    }

    public static void Clip(NewMovement player)
    {
        // The capsule's center is local zero, so this puts its center at y=0 and the feet at minus
        // half its scaled height, which is -1 at scale 1.
        player.transform.position -= Vector3.up * player.playerCollider.bounds.center.y;
        player.GetComponent<VerticalClippingBlocker>().Run("FixedUpdate");
    }

    public static float Feet(NewMovement player) => player.playerCollider.bounds.min.y;
}
