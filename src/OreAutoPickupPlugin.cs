/*
 * Finds mined resource types at runtime and periodically asks the server, through the local
 * player's pickup commands, to collect nearby dropped items of the types the user has enabled.
 * Resource types come from reflecting over DigMatterProfileSO assets every few seconds; each type
 * gets a persisted on/off config entry, a display name, an icon and a tint. Update drives the menu
 * hotkey, confirms earlier pickups by comparing inventory counts, runs discovery and runs the
 * throttled scan. OnGUI draws floating "+N" toasts and, while the menu is open, a settings window
 * or an ore filter window. OpenMenu switches the game's input state to Dialogue and CloseMenu
 * restores it, so the two must stay paired.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using Mirror;
using UnityEngine;

namespace StonewardsOreAutoPickup
{
    /// <summary>
    /// BepInEx plugin entry point; Unity calls Awake once, then Update and OnGUI every frame, and
    /// OnDisable and OnDestroy on teardown.
    /// </summary>
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public sealed class OreAutoPickupPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Plugin identity passed to BepInPlugin; the version string also appears in the startup
        /// log.
        /// </summary>
        public const string PluginGuid = "community.stonewards.oreautopickup";
        public const string PluginName = "Stonewards Ore Auto Pickup";
        public const string PluginVersion = "0.1.0";

        /// <summary>
        /// Scan period in unscaled seconds; with at most 8 requests per scan, this allows about 25
        /// pickup requests per second.
        /// </summary>
        private const float ScanInterval = 0.32f;
        /// <summary>
        /// Discovery repeats every 4 s so that resource types loaded later, for example on entering
        /// a level, are picked up.
        /// </summary>
        private const float DiscoveryInterval = 4.0f;
        /// <summary>
        /// A given world object is requested again no sooner than 7 s after its last request.
        /// </summary>
        private const float RetryDelay = 7.0f;
        /// <summary>
        /// A pending inventory-count watch for an item id is dropped 6 s after the latest request
        /// for that id.
        /// </summary>
        private const float AckTimeout = 6.0f;
        /// <summary>
        /// Lifetime of a pickup toast; a toast can merge with a new pickup only while more than
        /// 0.65 s of it remains.
        /// </summary>
        private const float ToastDuration = 1.80f;
        /// <summary>
        /// When more toasts than this exist, the oldest are removed first.
        /// </summary>
        private const int MaxVisibleToasts = 4;
        private const int MaxPickupRequestsPerScan = 8;
        /// <summary>
        /// Main window size in unscaled GUI units; OnGUI scales the whole window through
        /// GUI.matrix.
        /// </summary>
        private const float WindowWidth = 516.0f;
        private const float WindowHeight = 390.0f;
        /// <summary>
        /// Window palette shared by Fill, Panel and Button.
        /// </summary>
        private static readonly Color Frame = new Color(0.72f, 0.64f, 0.48f, 1.00f);
        private static readonly Color Background = new Color(0.075f, 0.090f, 0.125f, 0.99f);
        private static readonly Color Header = new Color(0.298f, 0.180f, 0.188f, 1.00f);
        private static readonly Color Slot = new Color(0.25f, 0.32f, 0.38f, 1.00f);
        private static readonly Color MutedSlot = new Color(0.15f, 0.19f, 0.24f, 1.00f);
        private static readonly Color Gold = new Color(0.941f, 0.784f, 0.369f, 1.00f);
        private static readonly Color Text = new Color(0.95f, 0.95f, 0.95f, 1.00f);
        private static readonly Color MutedText = new Color(0.69f, 0.72f, 0.76f, 1.00f);
        private static readonly Color Divider = new Color(0.71f, 0.63f, 0.48f, 0.42f);
        /// <summary>
        /// Looked up once by reflection; if null, inventory counts read as -1 and no pickup toasts
        /// are shown.
        /// </summary>
        private static readonly MethodInfo InventoryGetItemCountMethod = typeof(InventorySystem).GetMethod("GetItemCount", AllInstance, null, new[] { typeof(string) }, null);

        /// <summary>
        /// Maps item id to its option with ordinal comparison; _orderedOres holds the same objects,
        /// sorted by display name for the UI.
        /// </summary>
        private readonly Dictionary<string, OreOption> _oresById = new Dictionary<string, OreOption>(StringComparer.Ordinal);
        private readonly List<OreOption> _orderedOres = new List<OreOption>();
        /// <summary>
        /// Maps a PickableItem instance id to the unscaled time before which it must not be
        /// requested again.
        /// </summary>
        private readonly Dictionary<int, float> _recentAttempts = new Dictionary<int, float>();
        /// <summary>
        /// Per item id: the inventory count seen before the first unconfirmed request, and the time
        /// the watch expires.
        /// </summary>
        private readonly Dictionary<string, PendingPickup> _pendingPickups = new Dictionary<string, PendingPickup>(StringComparer.Ordinal);
        /// <summary>
        /// Active toasts in creation order, so index 0 is the oldest and is removed first when the
        /// list is trimmed.
        /// </summary>
        private readonly List<PickupToast> _pickupToasts = new List<PickupToast>();
        private bool _warnedAboutInventoryCount;
        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Null when the field is absent; DiscoverOres then registers nothing, and the scan stays
        /// idle because _oresById is empty.
        /// </summary>
        private static readonly FieldInfo ResourceClustersField = typeof(DigMatterProfileSO).GetField("resourceClusters", AllInstance);
        /// <summary>
        /// Caches the resourceCluster field per cluster type, including null results, so reflection
        /// runs once per type.
        /// </summary>
        private readonly Dictionary<Type, FieldInfo> _clusterItemFields = new Dictionary<Type, FieldInfo>();

        private ConfigEntry<bool> _enabled;
        private ConfigEntry<float> _radius;
        private ConfigEntry<bool> _useManualPickup;
        private ConfigEntry<KeyboardShortcut> _settingsKey;
        /// <summary>
        /// _menuOpen gates the whole UI; _oreWindowOpen picks the filter window instead of the main
        /// window; _captureShortcut means the next key press becomes the hotkey.
        /// </summary>
        private bool _menuOpen;
        private bool _oreWindowOpen;
        private bool _captureShortcut;
        /// <summary>
        /// True only between OpenMenu switching input to Dialogue and CloseMenu, so only this
        /// plugin's Dialogue state is undone.
        /// </summary>
        private bool _ownsInputState;
        /// <summary>
        /// Input state and cursor settings recorded when the menu opened; they are used on close
        /// when no player is available.
        /// </summary>
        private InputManager.InputState _returnInputState;
        private CursorLockMode _previousCursorLock;
        private bool _previousCursorVisible;
        /// <summary>
        /// Next due times in unscaled seconds; all start at 0, so discovery and scanning run on the
        /// first frame.
        /// </summary>
        private float _nextDiscovery;
        private float _nextScan;
        private float _nextCleanup;
        private Vector2 _scroll;
        private string _oreSearch = "";
        private string _notice = "";
        private bool _warnedNoProfileField;
        private bool _loggedDiscovery;
        private GUIStyle _titleStyle, _labelStyle, _mutedStyle, _buttonStyle, _miniStyle, _searchStyle, _smallGoldStyle, _pickupToastStyle;
        private Font _nativeUiFont;
        /// <summary>
        /// The font search is retried at most every 8 s until a matching font is found.
        /// </summary>
        private float _nextFontLookup;
        private const float OreWindowWidth = 572.0f;
        private const float OreWindowHeight = 616.0f;

        private void Awake()
        {
            // Bind returns any saved value, so these defaults apply only when the config file
            // lacks the key.
            _enabled = Config.Bind("General", "Enabled", true, "Automatically collect only the selected mined resources.");
            // The 1 to 4 range matches the slider in DrawMenu.
            _radius = Config.Bind("General", "PickupRadius", 2.5f, new ConfigDescription("Pickup radius in meters; avoid values larger than native interaction range.", new AcceptableValueRange<float>(1.0f, 4.0f)));
            _useManualPickup = Config.Bind("Advanced", "UseManualPickupRoute", true, "Use the native manual pickup command for full-stack collection. Set false to restore the previous game's auto-pickup command if needed.");
            _settingsKey = Config.Bind("Hotkeys", "ToggleSettings", new KeyboardShortcut(KeyCode.F7), "Open/close the built-in ore selection menu. Ctrl/Shift/Alt combinations are supported.");
            // The predicate is assigned before Install, so OwnDroppedOre can always ask whether an
            // id is a registered ore; it reflects later discoveries because it reads _oresById
            // live.
            OwnDroppedOre.IsOreId = id => _oresById.ContainsKey(id);
            OwnDroppedOre.Install(Logger);
            Logger.LogInfo("Ore Auto Pickup v" + PluginVersion + " initialized.");
        }

        private void Update()
        {
            // While the shortcut is being captured, the hotkey and Escape belong to
            // CaptureShortcut and must not close the menu.
            if (_menuOpen && !_captureShortcut && (_settingsKey.Value.IsDown() || Input.GetKeyDown(KeyCode.Escape)))
            {
                CloseMenu();
            }
            else if (!_menuOpen && _settingsKey.Value.IsDown())
            {
                OpenMenu();
            }

            if (_menuOpen)
            {
                // If the input state left Dialogue or the InputManager is gone, something else
                // took over; the menu closes without restoring input or cursor so that new state
                // is not overwritten.
                var input = InputManager.Instance;
                if (input == null || input.CurrentInputState != InputManager.InputState.Dialogue)
                {
                    CloseMenu(false);
                }
                else
                {
                    // The cursor is freed again every frame so the menu stays usable even if the
                    // game relocks it.
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
            }

            // OwnDroppedOre is reset whenever there is no active network client.
            if (!NetworkClient.active)
            {
                OwnDroppedOre.Clear();
            }

            // Runs every frame, even when auto pickup is disabled or the menu is open, so pending
            // confirmations and toasts still finish.
            CheckPendingPickupCounts();

            // Discovery is rescheduled before it runs, so an exception inside it cannot cause a
            // retry on every frame.
            if (Time.unscaledTime >= _nextDiscovery)
            {
                _nextDiscovery = Time.unscaledTime + DiscoveryInterval;
                DiscoverOres();
            }

            // The scan waits while auto pickup is disabled or the menu is open; Update only
            // advances _nextScan when a scan actually runs.
            if (!_enabled.Value || _menuOpen || Time.unscaledTime < _nextScan) return;
            _nextScan = Time.unscaledTime + ScanInterval;
            TryPickupNearbyOres();
        }

        private void DiscoverOres()
        {
            // The warning is logged only once; after that, every call returns at once.
            if (ResourceClustersField == null)
            {
                if (!_warnedNoProfileField)
                {
                    Logger.LogWarning("DigMatterProfileSO.resourceClusters is unavailable. No ore type is assumed or guessed.");
                    _warnedNoProfileField = true;
                }
                return;
            }

            try
            {
                // FindObjectsOfTypeAll also returns loaded assets that are not part of the active
                // scene, so profiles are found without being instantiated.
                var profiles = Resources.FindObjectsOfTypeAll<DigMatterProfileSO>();
                var changed = false;
                foreach (var profile in profiles)
                {
                    if (profile == null) continue;
                    // Any IEnumerable is accepted, so an array or a list field both work.
                    var clusters = ResourceClustersField.GetValue(profile) as System.Collections.IEnumerable;
                    if (clusters == null) continue;
                    foreach (var cluster in clusters)
                    {
                        if (cluster == null) continue;
                        var clusterType = cluster.GetType();
                        // On the first cluster of each runtime type, the field is looked up and
                        // cached, including a null result.
                        if (!_clusterItemFields.TryGetValue(clusterType, out var itemField))
                        {
                            itemField = clusterType.GetField("resourceCluster", AllInstance);
                            _clusterItemFields[clusterType] = itemField;
                        }
                        var item = itemField == null ? null : itemField.GetValue(cluster) as ItemDataSO;
                        // Scrap items, empty ids and ids already known are skipped, so each id is
                        // registered once, from the first profile that yields it.
                        if (item == null || item.isScrapItem || string.IsNullOrEmpty(item.itemID) || _oresById.ContainsKey(item.itemID)) continue;

                        var display = item.itemID;
                        // Falls back to the raw id if localization throws or returns empty text.
                        try { var localized = item.GetLocalizedName(); if (!string.IsNullOrEmpty(localized)) display = localized; } catch (Exception) { }
                        // The two stone ids default to off; every other resource defaults to on.
                        bool vanillaStone = item.itemID == "STONE" || item.itemID == "STONE_MAP_2";
                        var option = new OreOption
                        {
                            Id = item.itemID, Name = display, Icon = item.itemIcon, Tint = OreTint(item.itemID, item.itemIcon),
                            AutoPick = Config.Bind("Ores", item.itemID, !vanillaStone, "Automatically collect the mined resource " + display + " (" + item.itemID + ").")
                        };
                        // A per-id migration flag forces stone off exactly once, even if an
                        // earlier save had it on. Example: STONE=true saved, flag absent, so STONE
                        // is set false and the flag is set true; if the user enables STONE again,
                        // the set flag leaves that choice alone on later runs.
                        if (vanillaStone)
                        {
                            var migration = Config.Bind("Migrations", "StoneDefaultDisabled_" + item.itemID + "_v026", false, "Internal one-time migration for the new Stone default.");
                            if (!migration.Value)
                            {
                                option.AutoPick.Value = false;
                                migration.Value = true;
                                Logger.LogInfo("Stone default migrated to IGNORE for " + item.itemID + ". Users may enable it again from CONFIGURE ORES.");
                            }
                        }
                        // Both collections receive the same OreOption, so a toggle made through
                        // either one is seen by the other.
                        _oresById.Add(item.itemID, option);
                        _orderedOres.Add(option);
                        Logger.LogInfo("Discovered real mined resource: ID=" + item.itemID + "; Name=" + display + "; Icon=" + (item.itemIcon == null ? "<none>" : item.itemIcon.name) + "; Rarity=" + item.Rarity + "; Tint=#" + ColorUtility.ToHtmlStringRGB(option.Tint));
                        changed = true;
                    }
                }
                // Sorting and saving happen only when something new was added, so repeated
                // discovery every 4 s costs nothing once all types are known.
                if (changed)
                {
                    _orderedOres.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                    Config.Save();
                    Logger.LogInfo("Found " + _orderedOres.Count + " mined resource types: " + string.Join(", ", _orderedOres.ConvertAll(x => x.Id).ToArray()));
                    _loggedDiscovery = true;
                }
                else if (!_loggedDiscovery && _orderedOres.Count == 0)
                {
                    Logger.LogInfo("Ore data not loaded yet; enter a level to discover actual mined resources.");
                    _loggedDiscovery = true;
                }
            }
            catch (Exception ex) { Logger.LogWarning("Ore discovery failed: " + ex.Message); }
        }

        /// <summary>
        /// Returns the first entry of LocalPlayers that is non-null and has isLocalPlayer set, or
        /// null if none does.
        /// </summary>
        private static FirstPersonController LocalPlayer()
        {
            var players = FirstPersonController.LocalPlayers;
            if (players != null)
            {
                foreach (var player in players) if (player != null && player.isLocalPlayer) return player;
            }
            return null;
        }

        private void TryPickupNearbyOres()
        {
            // Does nothing until at least one ore type is known and a network client is active.
            if (_oresById.Count == 0 || !NetworkClient.active) return;
            var input = InputManager.Instance;
            // Requests are sent only in Gameplay input state, so nothing is requested while any
            // dialogue, this menu or the death state is active.
            if (input == null || input.CurrentInputState != InputManager.InputState.Gameplay) return;
            var player = LocalPlayer();
            if (player == null || player.PlayerStats == null || player.PlayerStats.isDead) return;

            // Comparing squared distances avoids a square root; a 2.5 m radius gives a limit of
            // 6.25.
            var maxSqr = _radius.Value * _radius.Value;
            var playerPos = player.transform.position;
            int requested = 0;
            try
            {
                // Every PickableItem in the scene is fetched on each scan; FindObjectsOfType
                // returns only active objects.
                var pickables = FindObjectsOfType<PickableItem>();
                // OwnDroppedOre sees the full unfiltered list and the player position before any
                // filtering below.
                OwnDroppedOre.Observe(pickables, playerPos);
                foreach (var pickup in pickables)
                {
                    // Skips destroyed or disabled items and any item whose NetworkSyncPlayerID is
                    // non-zero.
                    if (pickup == null || !pickup.isActiveAndEnabled || pickup.NetworkSyncPlayerID != 0UL) continue;
                    var item = pickup.ItemDataSO;
                    // Only items whose id is a discovered ore with AutoPick enabled continue.
                    if (item == null || string.IsNullOrEmpty(item.itemID) || !_oresById.TryGetValue(item.itemID, out var option) || !option.AutoPick.Value) continue;
                    // Items for which OwnDroppedOre.ShouldIgnore returns true are left alone.
                    if (OwnDroppedOre.ShouldIgnore(pickup, item.itemID)) continue;
                    if ((pickup.transform.position - playerPos).sqrMagnitude > maxSqr) continue;

                    int instanceId = pickup.GetInstanceID();
                    // Throttle: the retry time is stamped before the command is sent, so an item
                    // whose request fails or is ignored is not re-sent for 7 s. Example: requested
                    // at t=10, eligible again at t≥17.
                    if (_recentAttempts.TryGetValue(instanceId, out var retryAt) && Time.unscaledTime < retryAt) continue;
                    _recentAttempts[instanceId] = Time.unscaledTime + RetryDelay;
                    // The inventory count is recorded before the command goes out, so a later
                    // increase can be credited to this pickup.
                    TrackRequestedPickup(player, item.itemID);
                    // The config entry picks which of the two player commands is sent; both
                    // receive the player and the item.
                    if (_useManualPickup.Value) player.CmdPickupItem(player, pickup);
                    else player.CmdAutoPickupItem(player, pickup);
                    Logger.LogDebug("Pickup request: item=" + item.itemID + ", world object=" + instanceId + ", route=" + (_useManualPickup.Value ? "manual" : "auto"));
                    // At most 8 requests per scan; the rest wait for the next scan 0.32 s later.
                    if (++requested >= MaxPickupRequestsPerScan) break;
                }
            }
            catch (Exception ex) { Logger.LogWarning("Pickup scan failed: " + ex.Message); }

            // Every 30 s, entries whose retry time passed more than 30 s ago are removed, meaning
            // requests older than about 37 s. This runs only when the scan gets past its early
            // returns.
            if (Time.unscaledTime > _nextCleanup)
            {
                _nextCleanup = Time.unscaledTime + 30.0f;
                // Keys are collected first because a Dictionary cannot be changed while it is
                // being enumerated.
                var expired = new List<int>();
                foreach (var pair in _recentAttempts) if (pair.Value + 30.0f < Time.unscaledTime) expired.Add(pair.Key);
                foreach (var key in expired) _recentAttempts.Remove(key);
            }
        }


        /// <summary>
        /// Returns the count from InventorySystem.GetItemCount, or -1 when the count cannot be
        /// read; callers treat -1 as unknown and skip tracking. A single flag limits both warnings
        /// to one log line.
        /// </summary>
        private int ReadInventoryCount(FirstPersonController player, string itemId)
        {
            if (player == null || player.InventorySystem == null || InventoryGetItemCountMethod == null)
            {
                if (InventoryGetItemCountMethod == null && !_warnedAboutInventoryCount)
                {
                    _warnedAboutInventoryCount = true;
                    Logger.LogWarning("InventorySystem.GetItemCount(string) unavailable. Pickup notifications will not guess amounts.");
                }
                return -1;
            }

            // The reflected call returns a boxed object, and Convert.ToInt32 unboxes it.
            try { return Convert.ToInt32(InventoryGetItemCountMethod.Invoke(player.InventorySystem, new object[] { itemId })); }
            catch (Exception ex)
            {
                if (!_warnedAboutInventoryCount)
                {
                    _warnedAboutInventoryCount = true;
                    Logger.LogWarning("Unable to read confirmed inventory counts: " + ex.Message);
                }
                return -1;
            }
        }

        /// <summary>
        /// A second request for the same id keeps the original LastCount and only extends the
        /// deadline, so several pickups add up. Example: count 5, two requests, count later 7, so
        /// one check reports +2.
        /// </summary>
        private void TrackRequestedPickup(FirstPersonController player, string id)
        {
            int count = ReadInventoryCount(player, id);
            if (count < 0) return;
            if (_pendingPickups.TryGetValue(id, out var pending))
            {
                pending.Deadline = Time.unscaledTime + AckTimeout;
            }
            else
            {
                _pendingPickups.Add(id, new PendingPickup { LastCount = count, Deadline = Time.unscaledTime + AckTimeout });
            }
        }

        /// <summary>
        /// Runs every frame; if no player or no client is present, all watches are dropped, because
        /// counts would no longer be comparable.
        /// </summary>
        private void CheckPendingPickupCounts()
        {
            if (_pendingPickups.Count == 0) return;
            var player = LocalPlayer();
            if (player == null || !NetworkClient.active) { _pendingPickups.Clear(); return; }

            var expired = new List<string>();
            // PendingPickup is a class, so setting LastCount below updates the stored entry
            // without writing to the dictionary during enumeration.
            foreach (var pair in _pendingPickups)
            {
                var pending = pair.Value;
                // Expired watches are removed only after the loop, for the same enumeration
                // reason.
                if (Time.unscaledTime > pending.Deadline) { expired.Add(pair.Key); continue; }
                int current = ReadInventoryCount(player, pair.Key);
                if (current < 0) continue;
                // A positive delta produces a toast; a negative delta, such as from spent items,
                // only moves the baseline. Example: 5 to 8 shows +3, and the baseline becomes 8.
                int delta = current - pending.LastCount;
                if (delta > 0 && _oresById.TryGetValue(pair.Key, out var ore))
                {
                    PushPickupToast(ore, delta);
                    Logger.LogDebug("Confirmed pickup: " + pair.Key + " +" + delta + " (" + pending.LastCount + " -> " + current + ")");
                }
                // Re-basing after every check keeps each unit from being reported twice.
                pending.LastCount = current;
            }
            foreach (var key in expired) _pendingPickups.Remove(key);
        }

        /// <summary>
        /// Adds to an existing toast for the same id if more than 0.65 s of it remains, and resets
        /// its timer. Example: +2 at t=10 expires at 11.8; +3 at t=11 has 0.8 s left, so it shows
        /// +5 until 12.8; at t=11.3 only 0.5 s is left, so a separate toast is added.
        /// </summary>
        private void PushPickupToast(OreOption ore, int received)
        {
            foreach (var toast in _pickupToasts)
            {
                if (toast.Id != ore.Id || toast.Expires - Time.unscaledTime <= 0.65f) continue;
                toast.Amount += received;
                toast.Expires = Time.unscaledTime + ToastDuration;
                return;
            }
            // After adding, the oldest toasts are dropped until at most 4 remain.
            _pickupToasts.Add(new PickupToast { Id = ore.Id, Name = ore.Name, Tint = ore.Tint, Amount = received, Expires = Time.unscaledTime + ToastDuration });
            while (_pickupToasts.Count > MaxVisibleToasts) _pickupToasts.RemoveAt(0);
        }

        /// <summary>
        /// Called only during Repaint events; expired toasts are removed from the back so the
        /// indices still to be checked stay valid.
        /// </summary>
        private void DrawPickupToasts()
        {
            for (int i = _pickupToasts.Count - 1; i >= 0; i--)
            {
                if (Time.unscaledTime >= _pickupToasts[i].Expires) _pickupToasts.RemoveAt(i);
            }
            if (_pickupToasts.Count == 0) return;

            EnsureStyles();
            int oldDepth = GUI.depth;
            var oldMatrix = GUI.matrix;
            var oldColor = GUI.color;
            var oldContent = GUI.contentColor;
            try
            {
                // A more negative depth draws in front of other OnGUI content; the toasts use -540
                // and the menu uses -550.
                GUI.depth = -540;
                // Scales from a 1080-pixel-high design and clamps the scale between 0.8 and 1.5;
                // for example, 1440 pixels high gives 1.333.
                float scale = Mathf.Clamp(Screen.height / 1080f, 0.80f, 1.50f);
                GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1.0f));
                // Positions are in scaled units, so the screen size is divided by the scale;
                // toasts are centered and start at 32.2% of the height, stacking downward 37 units
                // apart.
                float cx = Screen.width / scale * 0.5f;
                float y = Screen.height / scale * 0.322f;

                for (int i = 0; i < _pickupToasts.Count; i++)
                {
                    var toast = _pickupToasts[i];
                    float remaining = toast.Expires - Time.unscaledTime;
                    // Fades out during the last 0.42 s; with 0.21 s left, alpha is 0.5.
                    float alpha = Mathf.Clamp01(remaining / 0.42f);
                    GUI.color = Color.white;
                    // With the style text and GUI.color set to white, contentColor alone gives the
                    // tint and fade.
                    _pickupToastStyle.normal.textColor = Color.white;
                    GUI.contentColor = new Color(toast.Tint.r, toast.Tint.g, toast.Tint.b, alpha);
                    GUI.Label(new Rect(cx - 190f, y + i * 37f, 380f, 36f), "+" + toast.Amount + " " + toast.Name.ToUpperInvariant(), _pickupToastStyle);
                }
            }
            finally
            {
                // The GUI state is restored in finally so an exception cannot leave the matrix or
                // colors changed for other drawing.
                GUI.depth = oldDepth;
                GUI.matrix = oldMatrix;
                GUI.color = oldColor;
                GUI.contentColor = oldContent;
            }
        }

        /// <summary>
        /// Uses a fixed color for known ids, then a color sampled from the icon, then a hue derived
        /// from the id, so the same id always gets the same tint.
        /// </summary>
        private static Color OreTint(string id, Sprite icon)
        {
            switch (id)
            {
                case "STONE": case "STONE_MAP_2": return new Color32(190, 190, 178, 255);
                case "IRON": return new Color32(170, 194, 206, 255);
                case "DIAMOND": return new Color32(123, 223, 241, 255);
                case "GOLD": return new Color32(255, 205, 86, 255);
                case "EMERALD": return new Color32(87, 219, 128, 255);
                case "IRON_MAP_2": return new Color32(235, 142, 86, 255);
                case "GOLD_MAP_2": return new Color32(216, 225, 236, 255);
                case "EMERALD_MAP_2": return new Color32(244, 93, 115, 255);
            }
            if (TrySampleIconColor(icon, out var sampled)) return sampled;
            // A multiply-xor string hash of the id; its value mod 360 picks a hue at saturation
            // 0.67 and full brightness.
            uint hash = 2166136261U;
            foreach (var c in id) { hash ^= c; hash *= 16777619U; }
            return Color.HSVToRGB((hash % 360U) / 360.0f, 0.67f, 1.0f);
        }

        private static bool TrySampleIconColor(Sprite sprite, out Color tint)
        {
            tint = Color.white;
            // Returns false without sampling when the sprite or texture is missing or the texture
            // is not CPU-readable, because GetPixel needs a readable texture.
            if (sprite == null || sprite.texture == null) return false;
            var texture = sprite.texture;
            if (!texture.isReadable) return false;
            try
            {
                var r = sprite.textureRect;
                // The sprite rect is clamped to the texture and kept at least one pixel wide and
                // high.
                int minX = Mathf.Clamp(Mathf.FloorToInt(r.xMin), 0, texture.width - 1);
                int maxX = Mathf.Clamp(Mathf.CeilToInt(r.xMax), minX + 1, texture.width);
                int minY = Mathf.Clamp(Mathf.FloorToInt(r.yMin), 0, texture.height - 1);
                int maxY = Mathf.Clamp(Mathf.CeilToInt(r.yMax), minY + 1, texture.height);
                // Takes about 16 samples per axis; a 64-pixel-wide rect gives a step of 4, so 16
                // columns.
                int stepX = Mathf.Max(1, (maxX - minX) / 16);
                int stepY = Mathf.Max(1, (maxY - minY) / 16);
                float red = 0, green = 0, blue = 0, sum = 0;
                for (int y = minY; y < maxY; y += stepY)
                {
                    for (int x = minX; x < maxX; x += stepX)
                    {
                        var pixel = texture.GetPixel(x, y);
                        // Mostly transparent pixels and dark pixels (brightest channel under 0.18)
                        // add nothing.
                        if (pixel.a < 0.45f) continue;
                        float max = Mathf.Max(pixel.r, Mathf.Max(pixel.g, pixel.b));
                        float min = Mathf.Min(pixel.r, Mathf.Min(pixel.g, pixel.b));
                        float rawSaturation = max <= 0f ? 0 : (max - min) / max;
                        if (max < 0.18f) continue;
                        // The weight favors opaque, saturated, bright pixels. Example: opaque,
                        // brightest channel 1, saturation 0.5 gives 1.1; a grey pixel at 0.5
                        // brightness gives 0.175.
                        float weight = pixel.a * (0.35f + rawSaturation * 1.5f) * max;
                        red += pixel.r * weight;
                        green += pixel.g * weight;
                        blue += pixel.b * weight;
                        sum += weight;
                    }
                }
                if (sum < 0.001f) return false;
                var average = new Color(red / sum, green / sum, blue / sum);
                Color.RGBToHSV(average, out float h, out float s, out float v);
                // An almost grey average (saturation under 0.12) is rejected, so the hash hue is
                // used instead.
                if (s < 0.12f) return false;
                // Saturation and brightness are boosted and clamped for readability on the dark
                // background; saturation 0.3 becomes 0.384 and is raised to the 0.45 floor.
                tint = Color.HSVToRGB(h, Mathf.Clamp(s * 1.28f, 0.45f, 0.87f), Mathf.Clamp(v * 1.24f, 0.85f, 1.0f));
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Opens only from Gameplay or Death; the prior input state and cursor settings are
        /// recorded for CloseMenu.
        /// </summary>
        private void OpenMenu()
        {
            var input = InputManager.Instance;
            if (input == null || GameManager.Instance == null) return;
            var state = input.CurrentInputState;
            if (state != InputManager.InputState.Gameplay && state != InputManager.InputState.Death) return;
            _returnInputState = state;
            _previousCursorLock = Cursor.lockState;
            _previousCursorVisible = Cursor.visible;
            _menuOpen = true;
            _oreWindowOpen = false;
            _ownsInputState = true;
            _captureShortcut = false;
            _notice = "";
            // Discovery runs immediately so the enabled-count and list are current when the window
            // appears.
            DiscoverOres();
            input.SetState(InputManager.InputState.Dialogue, true);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        /// <summary>
        /// restoreInput false is used when another system has already changed the input state; the
        /// flags are still reset and ownership is released.
        /// </summary>
        private void CloseMenu(bool restoreInput = true)
        {
            if (!_menuOpen) return;
            _menuOpen = false;
            _oreWindowOpen = false;
            _captureShortcut = false;
            var input = InputManager.Instance;
            // Input is restored only if this plugin set Dialogue and the state is still Dialogue,
            // so another system's state is never overwritten.
            if (_ownsInputState && input != null && input.CurrentInputState == InputManager.InputState.Dialogue && restoreInput)
            {
                var player = LocalPlayer();
                // The state to return to follows the player's current death status rather than the
                // recorded state, which is used only when there is no player.
                var restoreState = player != null && player.PlayerStats != null
                    ? (player.PlayerStats.isDead ? InputManager.InputState.Death : InputManager.InputState.Gameplay)
                    : _returnInputState;
                input.SetState(restoreState, true);
            }
            _ownsInputState = false;
            if (restoreInput)
            {
                Cursor.lockState = _previousCursorLock;
                Cursor.visible = _previousCursorVisible;
            }
        }

        /// <summary>
        /// Disabling or destroying the plugin closes the menu so the game is not left in Dialogue
        /// with a free cursor; destroy also uninstalls OwnDroppedOre.
        /// </summary>
        private void OnDisable() { CloseMenu(); }
        private void OnDestroy() { CloseMenu(); OwnDroppedOre.Uninstall(); }

        // UI helpers -----------------------------------------------------

        private static void Fill(Rect r, Color color)
        {
            // Tints Unity's white texture through GUI.color and then restores the previous color,
            // so callers see no change.
            var previous = GUI.color;
            GUI.color = color;
            GUI.DrawTexture(r, Texture2D.whiteTexture);
            GUI.color = previous;
        }

        private static void Panel(Rect r, Color background)
        {
            // Draws a frame-colored rect with the background inset 2 units on each side, leaving a
            // 2-unit border.
            Fill(r, Frame);
            Fill(new Rect(r.x + 2f, r.y + 2f, r.width - 4f, r.height - 4f), background);
        }

        private bool Button(Rect r, string content, bool selected = false)
        {
            // Draws the fill and 1-unit top and bottom lines itself; the button style has no
            // background, so GUI.Button draws only the text and reports the click.
            Fill(r, selected ? Header : Slot);
            Fill(new Rect(r.x, r.y, r.width, 1.0f), selected ? Gold : Frame);
            Fill(new Rect(r.x, r.y + r.height - 1.0f, r.width, 1.0f), Frame);
            return GUI.Button(r, content, _buttonStyle);
        }

        private void EnsureStyles()
        {
            // Styles are created once, inside OnGUI where GUI.skin is available; later calls only
            // retry the font lookup.
            if (_titleStyle != null)
            {
                TryApplyNativeFont();
                return;
            }
            _titleStyle = MakeStyle(24, Gold, TextAnchor.MiddleLeft);
            _labelStyle = MakeStyle(18, Text, TextAnchor.MiddleLeft);
            _mutedStyle = MakeStyle(15, MutedText, TextAnchor.MiddleLeft);
            _mutedStyle.wordWrap = true;
            _smallGoldStyle = MakeStyle(16, Gold, TextAnchor.MiddleLeft);
            _pickupToastStyle = MakeStyle(26, Text, TextAnchor.MiddleCenter);
            _miniStyle = MakeStyle(14, MutedText, TextAnchor.MiddleRight);
            _searchStyle = new GUIStyle(GUI.skin.textField) { fontSize = 18, fontStyle = FontStyle.Normal, alignment = TextAnchor.MiddleLeft, normal = { textColor = Text }, focused = { textColor = Text } };
            // Removing the backgrounds lets Button's own fills show through in every button state.
            _buttonStyle = new GUIStyle(GUI.skin.button) { fontSize = 18, fontStyle = FontStyle.Normal, alignment = TextAnchor.MiddleCenter, normal = { background = null, textColor = Text }, hover = { background = null, textColor = Gold }, active = { background = null, textColor = Gold }, focused = { background = null, textColor = Text } };
            TryApplyNativeFont();
        }

        private static GUIStyle MakeStyle(int size, Color color, TextAnchor align)
        {
            return new GUIStyle(GUI.skin.label) { fontSize = size, fontStyle = FontStyle.Normal, alignment = align, clipping = TextClipping.Clip, richText = false, normal = { textColor = color } };
        }

        private void TryApplyNativeFont()
        {
            // Retries at most every 8 s until a font is found, then never searches again.
            if (_nativeUiFont != null || Time.unscaledTime < _nextFontLookup) return;
            _nextFontLookup = Time.unscaledTime + 8.0f;
            Font jersey10 = null;
            Font globalFont = null;
            foreach (var font in Resources.FindObjectsOfTypeAll<Font>())
            {
                if (font == null) continue;
                // Prefers the font named "Jersey10-Regular" and falls back to "Jersey10-Regular2".
                if (font.name == "Jersey10-Regular") jersey10 = font;
                else if (font.name == "Jersey10-Regular2") globalFont = font;
            }
            _nativeUiFont = jersey10 != null ? jersey10 : globalFont;
            if (_nativeUiFont == null) return;

            // Applies the font to all eight styles; EnsureStyles creates them before this runs.
            foreach (var style in new[] { _titleStyle, _labelStyle, _mutedStyle, _smallGoldStyle, _miniStyle, _searchStyle, _buttonStyle, _pickupToastStyle })
            {
                style.font = _nativeUiFont;
                style.fontStyle = FontStyle.Normal;
            }
            Logger.LogInfo("Ore Auto Pickup native UI font: " + _nativeUiFont.name);
        }

        private void OnGUI()
        {
            // Toasts are drawn even when the menu is closed, but only during Repaint events.
            if (Event.current == null) return;
            if (Event.current.type == EventType.Repaint) DrawPickupToasts();
            if (!_menuOpen) return;
            EnsureStyles();
            var oldMatrix = GUI.matrix;
            int oldDepth = GUI.depth;
            // Fits a 1120x740 design to the screen and clamps the scale between 0.65 and 1.25; at
            // 1920x1080 the minimum ratio is 1.459, so the scale becomes 1.25.
            float scale = Mathf.Clamp(Mathf.Min(Screen.width / 1120f, Screen.height / 740f), 0.65f, 1.25f);
            try
            {
                GUI.depth = -550;
                GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1));
                float width = _oreWindowOpen ? OreWindowWidth : WindowWidth;
                float height = _oreWindowOpen ? OreWindowHeight : WindowHeight;
                // Centers the active window in scaled units and clamps to 0 so it never starts off
                // screen.
                float x = Mathf.Max(0, (Screen.width / scale - width) * 0.5f);
                float y = Mathf.Max(0, (Screen.height / scale - height) * 0.5f);
                DrawMenu(x, y);
            }
            finally { GUI.matrix = oldMatrix; GUI.depth = oldDepth; }
        }

        private void DrawMenu(float x, float y)
        {
            if (_oreWindowOpen)
            {
                DrawOreSelection(x, y);
                return;
            }

            Panel(new Rect(x, y, WindowWidth, WindowHeight), Background);
            Fill(new Rect(x + 2f, y + 2f, WindowWidth - 4f, 58f), Header);
            Fill(new Rect(x + 2f, y + 58f, WindowWidth - 4f, 2f), Gold);
            GUI.Label(new Rect(x + 20f, y + 10f, 392f, 38f), "ORE AUTO PICKUP", _titleStyle);
            // Drawing stops right after closing so the rest of the window is not drawn with the
            // menu closed.
            if (Button(new Rect(x + WindowWidth - 55f, y + 14f, 32f, 31f), "X"))
            {
                CloseMenu();
                return;
            }

            GUI.Label(new Rect(x + 20f, y + 73f, 292f, 31f), "Auto pickup", _labelStyle);
            if (Button(new Rect(x + 341f, y + 74f, 150f, 31f), _enabled.Value ? "ENABLED" : "DISABLED", _enabled.Value))
            {
                _enabled.Value = !_enabled.Value;
                Config.Save();
            }

            GUI.Label(new Rect(x + 20f, y + 117f, 226f, 31f), "Pickup radius", _labelStyle);
            // The slider spans the same 1 to 4 range as the config.
            float newRadius = GUI.HorizontalSlider(new Rect(x + 242f, y + 126f, 166f, 18f), _radius.Value, 1.0f, 4.0f);
            // A change of more than 0.05 is needed before saving, and the value is rounded to 0.1,
            // so config is not saved every frame; 2.537 becomes 2.5.
            if (Mathf.Abs(newRadius - _radius.Value) > 0.05f)
            {
                _radius.Value = Mathf.Round(newRadius * 10f) / 10f;
                Config.Save();
            }
            GUI.Label(new Rect(x + 421f, y + 116f, 79f, 31f), _radius.Value.ToString("0.0") + " m", _smallGoldStyle);

            Fill(new Rect(x + 20f, y + 162f, WindowWidth - 40f, 1f), Divider);

            GUI.Label(new Rect(x + 20f, y + 170f, 263f, 33f), "Ore selection", _labelStyle);
            int selected = 0;
            // Counts enabled ores for the summary line below.
            foreach (var ore in _orderedOres) if (ore.AutoPick.Value) selected++;
            if (Button(new Rect(x + 291f, y + 170f, 200f, 34f), "CONFIGURE ORES  >"))
            {
                _scroll = Vector2.zero;
                _oreWindowOpen = true;
                // Opening the filter resets the scroll position and rediscovers, so newly loaded
                // types appear.
                DiscoverOres();
            }
            GUI.Label(new Rect(x + 20f, y + 203f, 476f, 25f), selected + " / " + _orderedOres.Count + " resource types enabled", _mutedStyle);

            Fill(new Rect(x + 20f, y + 239f, WindowWidth - 40f, 1f), Divider);

            GUI.Label(new Rect(x + 20f, y + 250f, 255f, 30f), "Settings shortcut", _labelStyle);
            if (Button(new Rect(x + 281f, y + 250f, 210f, 31f), _captureShortcut ? "PRESS KEY..." : _settingsKey.Value.ToString(), _captureShortcut))
            {
                _captureShortcut = true;
                _notice = "Press Esc to cancel";
            }
            // Runs on every OnGUI event while capturing, because the key press arrives as an Event
            // here.
            if (_captureShortcut) CaptureShortcut();

            GUI.Label(new Rect(x + 20f, y + 286f, 476f, 35f), "Nearby mined ore only. Other items use vanilla pickup.", _mutedStyle);
            if (!string.IsNullOrEmpty(_notice)) GUI.Label(new Rect(x + 20f, y + 323f, 476f, 22f), _notice, _smallGoldStyle);
            if (Button(new Rect(x + 20f, y + 354f, 476f, 28f), "CLOSE SETTINGS")) CloseMenu();
        }

        private void DrawOreSelection(float x, float y)
        {
            Panel(new Rect(x, y, OreWindowWidth, OreWindowHeight), Background);
            Fill(new Rect(x + 2f, y + 2f, OreWindowWidth - 4f, 58f), Header);
            Fill(new Rect(x + 2f, y + 58f, OreWindowWidth - 4f, 2f), Gold);
            GUI.Label(new Rect(x + 20f, y + 11f, 420f, 37f), "ORE PICKUP FILTER", _titleStyle);
            if (Button(new Rect(x + OreWindowWidth - 56f, y + 14f, 34f, 31f), "X")) { _oreWindowOpen = false; return; }

            GUI.Label(new Rect(x + 20f, y + 72f, 532f, 33f), "Choose which mined resources go into your inventory.", _mutedStyle);
            if (Button(new Rect(x + 20f, y + 112f, 152f, 33f), "ENABLE ALL")) SetAll(true);
            if (Button(new Rect(x + 181f, y + 112f, 154f, 33f), "DISABLE ALL")) SetAll(false);
            GUI.Label(new Rect(x + 351f, y + 112f, 198f, 33f), _orderedOres.Count + " discovered", _miniStyle);

            GUI.Label(new Rect(x + 20f, y + 160f, 91f, 29f), "FIND", _labelStyle);
            Fill(new Rect(x + 99f, y + 161f, 452f, 29f), Slot);
            // The search text is limited to 60 characters.
            _oreSearch = GUI.TextField(new Rect(x + 106f, y + 160f, 437f, 31f), _oreSearch, 60, _searchStyle);

            var visible = new List<OreOption>();
            // Matches a case-insensitive substring of either the display name or the id; blank or
            // whitespace-only text shows everything.
            foreach (var ore in _orderedOres) if (string.IsNullOrWhiteSpace(_oreSearch) || ore.Name.IndexOf(_oreSearch, StringComparison.OrdinalIgnoreCase) >= 0 || ore.Id.IndexOf(_oreSearch, StringComparison.OrdinalIgnoreCase) >= 0) visible.Add(ore);

            var listRect = new Rect(x + 20f, y + 202f, 532f, 315f);
            Panel(listRect, MutedSlot);
            // Each row takes 57 units plus margins, and the content is never shorter than the
            // view; 10 ores give 583 units, so the list scrolls.
            float contentHeight = Mathf.Max(listRect.height - 7f, visible.Count * 57f + 13f);
            _scroll = GUI.BeginScrollView(new Rect(listRect.x + 3f, listRect.y + 3f, listRect.width - 6f, listRect.height - 6f), _scroll, new Rect(0f, 0f, listRect.width - 26f, contentHeight));
            // Messages separate "nothing discovered yet" from "filter matched nothing".
            if (_orderedOres.Count == 0)
            {
                GUI.Label(new Rect(12f, 12f, listRect.width - 42f, 82f), "Ore types are not available yet. Enter a level and mine a resource.", _mutedStyle);
            }
            else if (visible.Count == 0)
            {
                GUI.Label(new Rect(12f, 12f, listRect.width - 42f, 52f), "Nothing matches the filter.", _mutedStyle);
            }
            for (int i = 0; i < visible.Count; i++)
            {
                var ore = visible[i];
                float rowY = i * 57f + 8f;
                Fill(new Rect(8f, rowY, listRect.width - 33f, 51f), Slot);
                DrawOreIcon(ore.Icon, new Rect(16f, rowY + 5f, 41f, 41f));
                var oldContent = GUI.contentColor;
                GUI.contentColor = ore.Tint;
                GUI.Label(new Rect(71f, rowY + 5f, listRect.width - 237f, 40f), ore.Name, _labelStyle);
                GUI.contentColor = oldContent;
                // Each click flips the saved value and saves immediately; the notice reports the
                // new state.
                if (Button(new Rect(listRect.width - 150f, rowY + 8f, 112f, 33f), ore.AutoPick.Value ? "PICK UP" : "IGNORE", ore.AutoPick.Value))
                {
                    ore.AutoPick.Value = !ore.AutoPick.Value;
                    Config.Save();
                    _notice = ore.Name + (ore.AutoPick.Value ? " enabled" : " disabled");
                }
            }
            GUI.EndScrollView();

            Fill(new Rect(x + 20f, y + 530f, OreWindowWidth - 40f, 1f), Divider);
            GUI.Label(new Rect(x + 20f, y + 539f, 532f, 26f), string.IsNullOrEmpty(_notice) ? "Changes are saved immediately." : _notice, _mutedStyle);
            if (Button(new Rect(x + 20f, y + 576f, 532f, 29f), "<  BACK TO SETTINGS")) _oreWindowOpen = false;
        }

        /// <summary>
        /// Converts the sprite's pixel rect into normalized UVs so one sprite can be drawn from an
        /// atlas; x=64 on a 256-wide texture gives u=0.25. Draws a plain panel when there is no
        /// icon or drawing fails.
        /// </summary>
        private static void DrawOreIcon(Sprite icon, Rect rect)
        {
            if (icon == null || icon.texture == null) { Panel(rect, MutedSlot); return; }
            try
            {
                var texture = icon.texture;
                var src = icon.textureRect;
                var uv = new Rect(src.x / texture.width, src.y / texture.height, src.width / texture.width, src.height / texture.height);
                GUI.DrawTextureWithTexCoords(rect, texture, uv, true);
            }
            catch (Exception) { Panel(rect, MutedSlot); }
        }

        /// <summary>
        /// Affects only ores discovered so far; types discovered later start at their own defaults.
        /// </summary>
        private void SetAll(bool value)
        {
            foreach (var ore in _orderedOres) ore.AutoPick.Value = value;
            Config.Save();
            _notice = value ? "All mined resources enabled" : "All mined resources disabled";
        }

        /// <summary>
        /// Escape cancels; a bare modifier press is ignored so the user can hold Ctrl, Shift or Alt
        /// first. Modifiers are stored as their left-hand KeyCodes, and Use consumes the event so
        /// nothing else acts on the key.
        /// </summary>
        private void CaptureShortcut()
        {
            var e = Event.current;
            if (e.type != EventType.KeyDown) return;
            if (e.keyCode == KeyCode.Escape) { _captureShortcut = false; _notice = "Shortcut change canceled"; e.Use(); return; }
            if (e.keyCode == KeyCode.None || IsModifier(e.keyCode)) return;
            var modifiers = new List<KeyCode>(3);
            if (e.control) modifiers.Add(KeyCode.LeftControl);
            if (e.shift) modifiers.Add(KeyCode.LeftShift);
            if (e.alt) modifiers.Add(KeyCode.LeftAlt);
            _settingsKey.Value = new KeyboardShortcut(e.keyCode, modifiers.ToArray());
            Config.Save();
            _captureShortcut = false;
            _notice = "Shortcut saved";
            e.Use();
        }

        private static bool IsModifier(KeyCode key)
        {
            return key == KeyCode.LeftControl || key == KeyCode.RightControl || key == KeyCode.LeftAlt || key == KeyCode.RightAlt || key == KeyCode.LeftShift || key == KeyCode.RightShift;
        }

        /// <summary>
        /// A mutable class so CheckPendingPickupCounts can update entries while reading the
        /// dictionary.
        /// </summary>
        private sealed class PendingPickup { public int LastCount; public float Deadline; }

        /// <summary>
        /// A mutable class so PushPickupToast can add to an existing toast in place.
        /// </summary>
        private sealed class PickupToast
        {
            public string Id;
            public string Name;
            public int Amount;
            public Color Tint;
            public float Expires;
        }

        /// <summary>
        /// One per discovered resource type; AutoPick is the persisted switch read by the scan and
        /// the UI.
        /// </summary>
        private sealed class OreOption
        {
            public string Id;
            public string Name;
            public Sprite Icon;
            public Color Tint;
            public ConfigEntry<bool> AutoPick;
        }
    }
}
