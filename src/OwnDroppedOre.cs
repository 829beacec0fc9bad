using System.Collections.Generic;
using System.Reflection;
using BepInEx.Logging;
using HarmonyLib;
using Mirror;
using UnityEngine;

namespace StonewardsOreAutoPickup
{
    /// <summary>
    /// Distinguishes ore a player deliberately dropped from ore they are
    /// collecting in the field, so auto pickup does not grab it straight back.
    ///
    /// The game releases dropped items through FirstPersonController.CmdReleaseItem.
    /// We prefix it: the original method runs normally and an observer then
    /// identifies the resulting pickup.
    /// </summary>
    internal static class OwnDroppedOre
    {
        private const float IdentificationWindow = 12f;
        private const float MatchRadius = 2.8f;
        private const float FallbackRadius = 3f;
        private const float LeaveDistance = 5f;

        private sealed class DropRequest
        {
            internal string Id;
            internal Vector3 Position;
            internal float Deadline;
            internal readonly HashSet<int> Existing = new HashSet<int>();
        }

        private static readonly List<DropRequest> Pending = new List<DropRequest>();
        private static readonly Dictionary<int, PickableItem> Ignored = new Dictionary<int, PickableItem>();
        private static ManualLogSource _log;
        private static Harmony _harmony;
        private static float _nextPrune;

        internal static System.Func<string, bool> IsOreId;

        internal static void Install(ManualLogSource log)
        {
            _log = log;
            try
            {
                var target = AccessTools.Method(typeof(FirstPersonController), "CmdReleaseItem");
                if (target == null)
                {
                    log.LogWarning("Own-drop guard disabled: CmdReleaseItem method not found.");
                    return;
                }

                var prefix = new HarmonyMethod(typeof(OwnDroppedOre).GetMethod(
                    nameof(BeforeItemRelease), BindingFlags.NonPublic | BindingFlags.Static));
                _harmony = new Harmony("community.stonewards.oreautopickup.dropguard");
                _harmony.Patch(target, prefix: prefix);
                log.LogInfo("Own-drop guard enabled.");
            }
            catch (System.Exception ex)
            {
                log.LogWarning("Own-drop guard could not hook inventory release: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns void, so the original release always runs. Any exception is logged and swallowed
        /// so the drop still goes through.
        /// </summary>
        private static void BeforeItemRelease(FirstPersonController __instance, object[] __args)
        {
            try
            {
                // Only releases by the local player's own controller are tracked. Argument 0 must
                // be that controller and argument 4 the drop position.
                if (__instance == null || !__instance.isLocalPlayer || __args == null
                    || __args.Length < 5 || !ReferenceEquals(__args[0], __instance))
                {
                    return;
                }

                string id = __args[1] as string;
                if (string.IsNullOrEmpty(id) || !(__args[4] is Vector3) || IsOreId == null || !IsOreId(id))
                {
                    return;
                }

                var request = new DropRequest
                {
                    Id = id,
                    Position = (Vector3)__args[4],
                    Deadline = Time.unscaledTime + IdentificationWindow
                };
                // Snapshot every pickup that exists before the original release runs, so only a
                // pickup created by this drop can match later.
                foreach (var item in Object.FindObjectsOfType<PickableItem>())
                    if (item != null) request.Existing.Add(item.GetInstanceID());
                Pending.Add(request);
                _log?.LogInfo("Ore dropped manually: " + id + " (auto pickup protected).");
            }
            catch (System.Exception ex)
            {
                _log?.LogWarning("Own-drop guard could not inspect drop: " + ex.Message);
            }
        }

        internal static void Observe(PickableItem[] pickups, Vector3 playerPosition)
        {
            float now = Time.unscaledTime;
            // Walks backwards so RemoveAt(i) does not skip the next request.
            for (int i = Pending.Count - 1; i >= 0; i--)
            {
                var request = Pending[i];
                if (now < request.Deadline)
                {
                    PickableItem match = null;
                    // Starts at 2.8² = 7.84, so only the nearest candidate strictly inside 2.8 m
                    // of the drop position wins.
                    float best = MatchRadius * MatchRadius;
                    foreach (var item in pickups)
                    {
                        if (item == null || !item.isActiveAndEnabled
                            || request.Existing.Contains(item.GetInstanceID()))
                        {
                            continue;
                        }
                        // A pickup already claimed by an earlier request is not claimed again. The
                        // ReferenceEquals check makes a stored entry count only for that very
                        // object.
                        if (Ignored.TryGetValue(item.GetInstanceID(), out var earlier) && ReferenceEquals(earlier, item))
                            continue;
                        var data = item.ItemDataSO;
                        if (data == null || data.itemID != request.Id)
                            continue;
                        float distance = (item.transform.position - request.Position).sqrMagnitude;
                        if (distance < best)
                        {
                            match = item;
                            best = distance;
                        }
                    }

                    if (match != null)
                    {
                        Ignored[match.GetInstanceID()] = match;
                        Pending.RemoveAt(i);
                        _log?.LogInfo("Excluding own dropped " + request.Id
                            + " from auto pickup, object " + match.GetInstanceID() + ".");
                        continue;
                    }
                }

                // An unmatched request outlives its 12 s window until the player is more than 5 m
                // away (squared distance over 25). Until then ShouldIgnore still shields same-id
                // ore within 3 m.
                if (now >= request.Deadline
                    && (playerPosition - request.Position).sqrMagnitude > LeaveDistance * LeaveDistance)
                {
                    Pending.RemoveAt(i);
                }
            }

            // Destroyed pickups are swept out at most once every 10 s of unscaled time.
            if(now >= _nextPrune)
            {
                _nextPrune = now + 10f;
                var stale = new List<int>();
                foreach (var entry in Ignored)
                    if (entry.Value == null) stale.Add(entry.Key);
                foreach (var key in stale) Ignored.Remove(key);
            }
        }

        /// <summary>
        /// Expects a non-null item. Checks identified pickups first, then the radius fallback for
        /// requests still pending.
        /// </summary>
        internal static bool ShouldIgnore(PickableItem item, string id)
        {
            if (Ignored.TryGetValue(item.GetInstanceID(), out var ignored) && ReferenceEquals(ignored, item))
                return true;
            // Fallback while the dropped pickup has not been identified yet.
            foreach (var request in Pending)
                if (request.Id == id && (item.transform.position - request.Position).sqrMagnitude <= FallbackRadius * FallbackRadius)
                    return true;
            return false;
        }

        internal static void Clear()
        {
            Pending.Clear();
            Ignored.Clear();
        }

        internal static void Uninstall()
        {
            if (_harmony != null) { _harmony.UnpatchSelf(); _harmony = null; }
            // With no ore check set, the prefix returns early and records no further drops.
            IsOreId = null;
            Clear();
        }
    }
}
