// Plays the host for the plugin: builds a small level, loads the plugin as the mod loader does,
// and runs the engine's frames from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using Mirror;
using StonewardsOreAutoPickup;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        var host = Host.Start();
        string line;
        // The loop ends at end of input or at a line that is exactly quit once trimmed; a blank
        // line reaches Run and prints nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                var output = host.Run(line);
                if (output != null) Console.WriteLine(output);
            }
            catch (Exception ex)
            {
                // Bad arguments throw inside Run, such as a missing word, a number that does not
                // parse or an item id no loaded item has; the message is printed and the next line
                // is read, so one typo does not end the session.
                Console.WriteLine("Cannot run '" + line + "': " + ex.Message);
            }
        }
        host.Quit();
    }
}

public sealed class Host
{
    /// <summary>
    /// Each simulated frame advances time by a thirtieth of a second, and wait turns seconds into a
    /// count of such frames.
    /// </summary>
    public const float FrameLength = 1f / 30f;

    private Host(FirstPersonController player, OreAutoPickupPlugin plugin)
    {
        Player = player;
        Plugin = plugin;
    }

    public FirstPersonController Player { get; }

    public OreAutoPickupPlugin Plugin { get; }

    /// <summary>Builds the level, then loads the plugin onto a new GameObject.</summary>
    public static Host Start()
    {
        // Lets Start run again from a clean engine; time keeps counting from where it was.
        EngineLoop.Reset();
        Screen.SetResolution(1920, 1080, true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // The session begins as a connected client; the connect and disconnect commands flip this
        // flag.
        NetworkClient.active = true;
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>().SetState(InputManager.InputState.Gameplay, true);
        var player = new GameObject("Player").AddComponent<FirstPersonController>();
        player.isLocalPlayer = true;
        // Reset does not touch this static list, so clearing it first keeps a player destroyed by
        // an earlier Reset out of it.
        FirstPersonController.LocalPlayers.Clear();
        FirstPersonController.LocalPlayers.Add(player);

        // Apply is never called on this texture, so it stays readable and GetPixel can read its
        // pixels back.
        var copper = new Texture2D(16, 16) { name = "copper" };
        for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) copper.SetPixel(x, y, new Color(0.85f, 0.45f, 0.15f));
        var iron = Item("IRON", "Iron Ore");
        // The first profile holds a scrap item, an item with a sprite icon and one whose name is
        // empty; iron sits in both profiles, so anything that gathers items over all profiles
        // meets it twice.
        Profile(Item("STONE", "Rock"), iron, Item("GOLD", "Gold Ore"), Item("SCRAP_METAL", "Scrap Metal", true),
            Item("COPPER", "Copper Ore", icon: Sprite.Create(copper, new Rect(0f, 0f, 16f, 16f), Vector2.zero)), Item("MYSTERY_ORE", ""));
        Profile(iron, Item("EMERALD", "Emerald"));
        new Font("Jersey10-Regular");

        // The plugin is added last because AddComponent calls its Awake at once, and by then the
        // player, the managers and the items already exist.
        return new Host(player, new GameObject("BepInEx_Manager").AddComponent<OreAutoPickupPlugin>());
    }

    public void Quit()
    {
        Object.Destroy(Plugin.gameObject);
    }

    /// <summary>Runs one command; returns what it prints, if anything.</summary>
    public string Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        switch (words[0])
        {
            case "wait":
                // Seconds are rounded to whole frames, with at least one frame: wait 1 gives 30
                // frames, while wait 0.01 gives 0.3, which rounds to 0 and is raised to 1.
                for (int i = Mathf.Max(1, (int)MathF.Round(Number(words[1]) / FrameLength)); i > 0; i--) EngineLoop.RunFrame(FrameLength);
                return null;
            case "spawn":
                // The form is spawn ID x y z [amount] [owner]; First throws for an unknown id, and
                // Main reports it.
                var item = Resources.FindObjectsOfTypeAll<ItemDataSO>().First(x => x.itemID == words[1]);
                // Amount defaults to 1 and owner to 0, which means no other player holds the
                // pickup; no frame runs after this.
                PickableItem.Spawn(item, words.Length > 5 ? int.Parse(words[5]) : 1, Position(words, 2), words.Length > 6 ? ulong.Parse(words[6]) : 0UL);
                return null;
            case "move":
                Player.transform.position = Position(words, 1);
                return null;
            case "drop":
                var at = Player.transform.position;
                // Calls CmdReleaseItem directly for slot 0, at a point one unit past the player on
                // z; the frame below then runs.
                Player.CmdReleaseItem(Player, words[1], int.Parse(words[2]), 0, new Vector3(at.x, at.y, at.z + 1f));
                break;
            case "key":
                // The form is key Main [Modifier...]; the press lasts only for the one frame run
                // below.
                EngineLoop.PressKey(Key(words[1]), words.Skip(2).Select(Key).ToArray());
                break;
            case "click":
                EngineLoop.Queue(new Event { type = EventType.MouseDown, mousePosition = new Vector2(Number(words[1]), Number(words[2])) });
                break;
            case "scroll":
                EngineLoop.Queue(new Event { type = EventType.ScrollWheel, mousePosition = new Vector2(Number(words[1]), Number(words[2])), delta = new Vector2(0f, Number(words[3])) });
                break;
            case "type":
                // Substring(4) strips the word type, so type a b queues a, a space and b as
                // separate KeyDown events, all handled in the same frame.
                foreach (var c in line.Trim().Substring(4).Trim()) EngineLoop.Queue(new Event { type = EventType.KeyDown, character = c });
                break;
            case "die":
            case "revive":
                // The command word itself decides whether the player is dead and whether input
                // moves to the Death or the Gameplay state.
                Player.PlayerStats.isDead = words[0] == "die";
                InputManager.Instance.SetState(Player.PlayerStats.isDead ? InputManager.InputState.Death : InputManager.InputState.Gameplay, true);
                break;
            case "disconnect":
            case "connect":
                NetworkClient.active = words[0] == "connect";
                break;
            case "screen":
                // Lists what the most recent frame's Repaint drew, not a fresh draw.
                return string.Join(Environment.NewLine, EngineLoop.Drawn);
            case "inventory":
                // Item ids whose count has fallen to zero, for example after dropping everything,
                // are left out.
                return string.Join(Environment.NewLine, Player.InventorySystem.Counts.Where(x => x.Value != 0).Select(x => x.Key + " " + x.Value));
            case "world":
                return string.Join(Environment.NewLine, Object.FindObjectsOfType<PickableItem>().Select(x => x.ItemDataSO.itemID + " x" + x.Amount + " at " + x.transform.position + (x.NetworkSyncPlayerID != 0UL ? " held by " + x.NetworkSyncPlayerID : "")));
            default:
                return "Unknown command: " + words[0];
        }
        // Only commands that break out of the switch reach this frame, so their input or state
        // change is processed before the next line is read; wait, spawn and move return earlier.
        EngineLoop.RunFrame(FrameLength);
        return null;
    }

    private static ItemDataSO Item(string id, string name, bool scrap = false, Sprite icon = null)
    {
        var item = ScriptableObject.CreateInstance<ItemDataSO>();
        item.name = id;
        item.itemID = id;
        item.localizedName = name;
        item.isScrapItem = scrap;
        item.itemIcon = icon;
        return item;
    }

    /// <summary>
    /// The profile is neither returned nor stored; it can be reached only by searching the loaded
    /// objects, for example with Resources.FindObjectsOfTypeAll.
    /// </summary>
    private static void Profile(params ItemDataSO[] items)
    {
        var profile = ScriptableObject.CreateInstance<DigMatterProfileSO>();
        foreach (var item in items) profile.resourceClusters.Add(new DigMatterProfileSO.ResourceClusterEntry { resourceCluster = item });
    }

    private static KeyCode Key(string name)
    {
        // Parsing ignores case, so leftcontrol and LeftControl both work; an unknown name throws.
        return Enum.Parse<KeyCode>(name, true);
    }

    private static float Number(string text)
    {
        // The invariant culture keeps the decimal separator a dot whatever the machine's locale,
        // so 0.5 always parses as a half.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static Vector3 Position(string[] words, int first)
    {
        return new Vector3(Number(words[first]), Number(words[first + 1]), Number(words[first + 2]));
    }
}
