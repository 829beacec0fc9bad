/*
 * Tests of loading, ore discovery and automatic pickup. Items are placed with "spawn" commands and
 * time passes through "wait", so each assertion pins down a timing or distance rule: the 2.5 m
 * radius, the 4 s rediscovery, the eight-per-scan limit and the 7 s retry. Later tests cover the
 * pickup toasts and the guard that keeps the player's own drops from being taken back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HarmonyLib;
using UnityEngine;
using Xunit;

public sealed class PickupTests : PluginSession
{
    /// <summary>
    /// With the migration key already set, STONE = true survives loading. Without it the load
    /// forces STONE off once, as StoneIsForcedOffOnceAndStaysOnWhenTheUserEnablesIt shows.
    /// </summary>
    private const string StoneEnabled = "[Migrations]\nStoneDefaultDisabled_STONE_v026 = true\n\n[Ores]\nSTONE = true\n";

    [Fact]
    public void LoadBindsSettingsInstallsTheGuardAndLogs()
    {
        Run("wait 0.1");
        Assert.Contains("Own-drop guard enabled.", Log);
        Assert.Contains("Ore Auto Pickup v0.1.0 initialized.", Log);
        foreach (var line in new[] { "[General]", "Enabled = true", "PickupRadius = 2.5", "[Advanced]", "UseManualPickupRoute = true", "[Hotkeys]", "ToggleSettings = F7" })
        {
            Assert.Contains(line, ConfigText);
        }
    }

    [Fact]
    public void DiscoveryAddsEachOreOnceWithNameTintAndSetting()
    {
        Run("wait 0.1");
        // The scrap item is skipped, IRON listed by two profiles is added once, an empty name
        // falls back to the id.
        Assert.Contains("Found 6 mined resource types: COPPER, EMERALD, GOLD, IRON, MYSTERY_ORE, STONE", Log);
        Assert.Contains("ID=MYSTERY_ORE; Name=MYSTERY_ORE;", Log);
        Assert.Contains("ID=IRON; Name=Iron Ore; Icon=<none>; Rarity=Common; Tint=#AAC2CE", Log);
        Assert.Contains("ID=COPPER; Name=Copper Ore; Icon=copper; Rarity=Common; Tint=#FF8021", Log);
        Assert.Contains("IRON = true", ConfigText);
        // STONE is the only ore whose default is off.
        Assert.Contains("STONE = false", ConfigText);
    }

    [Fact]
    public void DiscoveryRunsAgainEveryFourSeconds()
    {
        Run("wait 0.1");
        // TIN appears after the first discovery. At 3.8 s it is still unlisted; at 4.2 s the rerun
        // has found it.
        var tin = ScriptableObject.CreateInstance<ItemDataSO>();
        tin.itemID = "TIN";
        tin.localizedName = "Tin";
        ScriptableObject.CreateInstance<DigMatterProfileSO>().resourceClusters.Add(new DigMatterProfileSO.ResourceClusterEntry { resourceCluster = tin });
        Run("wait 3.7");
        Assert.DoesNotContain("TIN", Log);
        Run("wait 0.4");
        Assert.Contains("Found 7 mined resource types: COPPER, EMERALD, GOLD, IRON, MYSTERY_ORE, STONE, TIN", Log);
    }

    [Fact]
    public void StoneIsForcedOffOnceAndStaysOnWhenTheUserEnablesIt()
    {
        Restart("[Ores]\nSTONE = true\n");
        Run("wait 0.1");
        Assert.Contains("Stone default migrated to IGNORE for STONE.", Log);
        Assert.Contains("STONE = false", ConfigText);

        // ConfigText now holds the migration key, so turning STONE back on sticks. No migration is
        // logged, and the stone is picked up.
        Restart(ConfigText.Replace("STONE = false", "STONE = true"));
        Run("spawn STONE 1 0 0", "wait 0.4");
        Assert.DoesNotContain("migrated", Log);
        Assert.Equal("STONE 1", Inventory);
    }

    [Fact]
    public void AutoPickupCollectsEnabledOreWithinTheRadius()
    {
        // The trailing 3 makes a stack, and one request takes all three through CmdPickupItem, the
        // default manual route.
        Run("spawn IRON 1 0 0 3", "wait 0.4");
        Assert.Equal("IRON 3", Inventory);
        Assert.Equal("", World);
        Assert.Contains("[Server] CmdPickupItem IRON x3", Log);
    }

    [Fact]
    public void PickupSkipsOreOutOfReachHeldByAnotherPlayerOrIgnored()
    {
        // Iron at 2.5 m is taken but iron at 2.6 m is not, so the radius is inclusive. The gold
        // held by another player, the ignored STONE and the SCRAP_METAL, which is not an ore, all
        // stay, leaving four items.
        Run("spawn IRON 0 0 2.5", "spawn IRON 0 0 2.6", "spawn GOLD 1 0 0 1 42", "spawn STONE 1 0 0", "spawn SCRAP_METAL 1 0 0", "wait 1");
        Assert.Equal("IRON 1", Inventory);
        Assert.Equal(4, World.Split(Environment.NewLine).Length);
    }

    [Fact]
    public void PickupWaitsWhileDisconnectedDeadOrInTheMenu()
    {
        // Being disconnected, dead or in the menu each pauses pickup. Once the menu closes, the
        // iron is taken within 0.4 s.
        Run("spawn IRON 1 0 0", "disconnect", "wait 1", "connect", "die", "wait 1", "revive", "key F7", "wait 1");
        Assert.Equal("", Inventory);
        Run("key F7", "wait 0.4");
        Assert.Equal("IRON 1", Inventory);
    }

    [Fact]
    public void PickupRequestsAtMostEightAScanAndEachObjectOncePerSevenSeconds()
    {
        var harmony = new Harmony("tests.unanswered-pickups");
        harmony.Patch(AccessTools.Method(typeof(FirstPersonController), nameof(FirstPersonController.CmdPickupItem)), prefix: new HarmonyMethod(typeof(PickupTests), nameof(Unanswered)));
        try
        {
            // Ten irons 0.2 m apart are all in reach, and the patched CmdPickupItem leaves every
            // one on the ground.
            for (int i = 0; i < 10; i++) Run(FormattableString.Invariant($"spawn IRON {i * 0.2f} 0 0"));
            Run("wait 0.1");
            // Trace: by 0.1 s the first scan has requested its cap of eight. By 0.42 s the other
            // two follow. At 6.82 s there are still no repeats, and by 7.22 s the first eight are
            // due again, giving 18, while the last two are not.
            Assert.Equal(8, Requests());
            Run("wait 0.32");
            Assert.Equal(10, Requests());
            Run("wait 6.4");
            Assert.Equal(10, Requests());
            Run("wait 0.4");
            Assert.Equal(18, Requests());
        }
        finally
        {
            // Removing only this instance's patches leaves the plugin's own patches in place.
            harmony.UnpatchAll(harmony.Id);
        }
    }

    [Fact]
    public void PickupTakesTheAutoRouteWhenTheManualOneIsOff()
    {
        Restart("[Advanced]\nUseManualPickupRoute = false\n");
        Run("spawn IRON 1 0 0", "wait 0.4");
        Assert.Contains("[Server] CmdAutoPickupItem IRON", Log);
        Assert.Equal("IRON 1", Inventory);
    }

    [Fact]
    public void PickupShowsATintedToastNearTheScreenCentre()
    {
        Run("spawn IRON 1 0 0 3", "wait 0.2");
        var toast = Shown("+3 IRON ORE");
        Assert.Equal("AAC2CEFF", ColorUtility.ToHtmlStringRGBA(toast.Color));
        Assert.Equal(960f, toast.ScreenRect.x + toast.ScreenRect.width / 2, 1f);
    }

    [Fact]
    public void ToastsMergeWhileFreshFadeAndAtMostFourShow()
    {
        // StoneEnabled supplies a fifth collectable ore for the four-toast limit.
        Restart(StoneEnabled);
        Run("spawn IRON 1 0 0 3", "wait 0.4", "spawn IRON 1 0 0 2", "wait 0.4");
        // The second pickup, taken while the first toast is still fresh, merges into "+5" instead
        // of adding a toast.
        Assert.False(Shows("+3 IRON ORE"));
        var alphas = new List<float>();
        // Sampling every 0.03 s for up to 60 frames must catch a partly faded alpha before the
        // toast disappears.
        for (int frame = 0; frame < 60 && Shows("+5 IRON ORE"); frame++)
        {
            alphas.Add(Shown("+5 IRON ORE").Color.a);
            Run("wait 0.03");
        }
        Assert.DoesNotContain(EngineLoop.Drawn, x => x.Text.StartsWith("+"));
        Assert.Contains(alphas, x => x > 0f && x < 0.9f);

        Run("spawn STONE 1 0 0", "spawn IRON 1 0 0", "spawn GOLD 1 0 0", "spawn COPPER 1 0 0", "spawn MYSTERY_ORE 1 0 0", "wait 0.4");
        // Five ores picked up at once make five toasts, but only four are drawn.
        Assert.Equal(4, EngineLoop.Drawn.Count(x => x.Text.StartsWith("+1 ")));
    }

    [Fact]
    public void OwnDropIsNotPickedBackUp()
    {
        // Two of the three are dropped and stay on the ground for 2 s.
        Run("spawn IRON 1 0 0 3", "wait 0.4", "drop IRON 2", "wait 2");
        Assert.Equal("IRON 1", Inventory);
        Assert.Equal("IRON x2 at (0.00, 0.00, 1.00)", World);
        Assert.Contains("Excluding own dropped IRON from auto pickup", Log);
    }

    [Fact]
    public void UnrecognisedDropShieldsSameOreWithinThreeMetresUntilThePlayerLeaves()
    {
        // Nothing to drop, so no pickup appears for the request; ore 2.9 m from the drop spot is
        // too far to be taken for it, but within the fallback radius.
        Run("wait 0.1", "drop IRON 1", "spawn IRON 0 0 3.9", "spawn GOLD 0 0 3.9", "move 0 0 2", "wait 13");
        // Gold is taken, but the iron 2.9 m from the drop spot stays shielded even after 13 s.
        Assert.Equal("GOLD 1", Inventory);
        // Moving the player away ends the shield, so on return the iron is taken.
        Run("move 0 0 6.5", "wait 0.4", "move 0 0 2", "wait 0.4");
        Assert.Equal("GOLD 1" + Environment.NewLine + "IRON 1", Inventory);
    }

    [Fact]
    public void OwnDropsAreForgottenWhenTheClientStops()
    {
        // Disconnecting clears the record of own drops, so after reconnecting the dropped two are
        // picked up again.
        Run("spawn IRON 1 0 0 3", "wait 0.4", "drop IRON 2", "wait 0.4", "disconnect", "wait 0.1", "connect", "wait 0.4");
        Assert.Equal("IRON 3", Inventory);
    }

    private static bool Unanswered()
    {
        // A Harmony prefix that returns false skips the original method, so pickup requests are
        // never answered.
        return false;
    }

    private int Requests()
    {
        // Counts every IRON request in the whole log, repeats included.
        return Regex.Matches(Log, "Pickup request: item=IRON").Count;
    }
}
