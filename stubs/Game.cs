// Stand-in for the game's own classes that the plugin uses. FirstPersonController also plays the
// game's server for the pickup and release commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public enum ItemRarity
{
    Common,
    Uncommon,
    Rare
}

public sealed class ItemDataSO : ScriptableObject
{
    public string itemID;
    public bool isScrapItem;
    public Sprite itemIcon;
    public ItemRarity Rarity;
    public string localizedName;

    public string GetLocalizedName()
    {
        return localizedName;
    }
}

public sealed class DigMatterProfileSO : ScriptableObject
{
    public sealed class ResourceClusterEntry
    {
        public ItemDataSO resourceCluster;
    }

    public List<ResourceClusterEntry> resourceClusters = new List<ResourceClusterEntry>();
}

public sealed class InventorySystem
{
    private readonly Dictionary<string, int> _counts = new Dictionary<string, int>();

    public int GetItemCount(string itemId)
    {
        return _counts.TryGetValue(itemId, out var count) ? count : 0;
    }

    public void Add(string itemId, int amount)
    {
        _counts[itemId] = GetItemCount(itemId) + amount;
    }

    public IReadOnlyDictionary<string, int> Counts => _counts;
}

public sealed class PlayerStats
{
    public bool isDead;
}

public sealed class FirstPersonController : NetworkBehaviour
{
    public static readonly List<FirstPersonController> LocalPlayers = new List<FirstPersonController>();

    public PlayerStats PlayerStats = new PlayerStats();
    public InventorySystem InventorySystem = new InventorySystem();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CmdPickupItem(FirstPersonController player, PickableItem pickup)
    {
        Console.WriteLine("[Server] CmdPickupItem " + Describe(pickup));
        Collect(player, pickup);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CmdAutoPickupItem(FirstPersonController player, PickableItem pickup)
    {
        Console.WriteLine("[Server] CmdAutoPickupItem " + Describe(pickup));
        Collect(player, pickup);
    }

    /// <summary>
    /// Takes the amount out of the inventory and lays it as a pickup at the position; a player who
    /// holds less is refused and nothing is laid.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CmdReleaseItem(FirstPersonController player, string itemId, int amount, int slot, Vector3 position)
    {
        Console.WriteLine("[Server] CmdReleaseItem " + itemId + " x" + amount + " at " + position);
        var item = Resources.FindObjectsOfTypeAll<ItemDataSO>().FirstOrDefault(x => x.itemID == itemId);
        if (item == null || player.InventorySystem.GetItemCount(itemId) < amount) return;
        player.InventorySystem.Add(itemId, -amount);
        PickableItem.Spawn(item, amount, position);
    }

    /// <summary>A pickup not yet destroyed goes whole into the player's inventory.</summary>
    private static void Collect(FirstPersonController player, PickableItem pickup)
    {
        if (pickup == null) return;
        player.InventorySystem.Add(pickup.ItemDataSO.itemID, pickup.Amount);
        Destroy(pickup.gameObject);
    }

    private static string Describe(PickableItem pickup)
    {
        return pickup == null ? "<gone>" : pickup.ItemDataSO.itemID + " x" + pickup.Amount + " object " + pickup.GetInstanceID();
    }
}

public sealed class PickableItem : NetworkBehaviour
{
    public ItemDataSO ItemDataSO;
    /// <summary>Not 0 while another player holds the item.</summary>
    public ulong NetworkSyncPlayerID;
    public int Amount = 1;

    public static PickableItem Spawn(ItemDataSO item, int amount, Vector3 position, ulong owner = 0UL)
    {
        var pickup = new GameObject(item.itemID).AddComponent<PickableItem>();
        pickup.ItemDataSO = item;
        pickup.Amount = amount;
        pickup.NetworkSyncPlayerID = owner;
        pickup.transform.position = position;
        return pickup;
    }
}

public sealed class InputManager : MonoBehaviour
{
    public enum InputState
    {
        Gameplay,
        Dialogue,
        Death
    }

    public static InputManager Instance { get; private set; }

    public InputState CurrentInputState { get; private set; }

    public void SetState(InputState state, bool force)
    {
        CurrentInputState = state;
    }

    private void Awake()
    {
        Instance = this;
    }
}

public sealed class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }
}
