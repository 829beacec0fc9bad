/*
 * Tests of the settings menu, driven through the inherited PluginSession helpers: scripted
 * commands go to Run, drawn labels are checked with Shows and Shown and clicked with Click, and
 * the saved configuration is read back through ConfigText. Restart is used wherever a setting must
 * survive a reload. Each test also checks the input state and cursor the menu hands back, because
 * the menu takes input for itself while it is open.
 */
using HarmonyLib;
using UnityEngine;
using Xunit;

public sealed class MenuTests : PluginSession
{
    [Fact]
    public void ShortcutOpensAndClosesTheMenuWithInputAndCursor()
    {
        // F7 is the default shortcut. Opening switches input to Dialogue with a free, visible
        // cursor, and a second press restores Gameplay with a locked, hidden cursor.
        Run("key F7");
        Assert.True(Shows("ORE AUTO PICKUP"));
        Assert.Equal(InputManager.InputState.Dialogue, InputState);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Run("key F7");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Assert.Equal(InputManager.InputState.Gameplay, InputState);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void EscapeXAndCloseSettingsCloseTheMenu()
    {
        Run("key F7", "key Escape");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Run("key F7");
        Click("X");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Run("key F7");
        Click("CLOSE SETTINGS");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Assert.Equal(InputManager.InputState.Gameplay, InputState);
    }

    [Fact]
    public void MenuOpensOnlyFromGameplayOrDeathAndClosesToDeathForADeadPlayer()
    {
        // Another screen already holds the Dialogue state, so F7 is ignored. After "die" the state
        // is Death, the menu may open, and closing it returns to Death rather than Gameplay.
        InputManager.Instance.SetState(InputManager.InputState.Dialogue, true);
        Run("key F7");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Run("die", "key F7");
        Assert.True(Shows("ORE AUTO PICKUP"));
        Run("key F7");
        Assert.Equal(InputManager.InputState.Death, InputState);
    }

    [Fact]
    public void MenuClosesWithoutRestoringWhenItsInputStateIsTaken()
    {
        // Dying takes the input state away from the open menu. The menu closes but leaves the
        // cursor and the Death state alone instead of restoring Gameplay.
        Run("key F7", "die");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Assert.Equal(InputManager.InputState.Death, InputState);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void SettingsAreSavedAtOnceAndKeptAfterARestart()
    {
        Run("key F7");
        // Five of six, because STONE starts disabled. Each click is written to the config at once,
        // with no separate save step.
        Assert.True(Shows("5 / 6 resource types enabled"));
        Click("ENABLED");
        Assert.Contains("Enabled = false", ConfigText);
        // Clicking 0.61 of the way along the slider, which shows the default 2.5, moves the radius
        // to 2.8 m.
        Click(Shown("slider 2.5"), 0.61f);
        Assert.True(Shows("2.8 m"));
        Assert.Contains("PickupRadius = 2.8", ConfigText);

        Restart();
        Run("key F7");
        Assert.True(Shows("DISABLED"));
        Assert.True(Shows("2.8 m"));
        // Iron within reach stays on the ground for a whole second after the restart, so the
        // reloaded Enabled = false is in effect.
        Run("key F7", "spawn IRON 1 0 0", "wait 1");
        Assert.Equal("", Inventory);
    }

    [Fact]
    public void CapturedShortcutIsSavedAndOpensTheMenu()
    {
        Run("key F7");
        // Clicking the button that shows the current shortcut starts capture. A key pressed with
        // LeftControl held is stored as "LeftControl + K".
        Click("F7");
        Assert.True(Shows("PRESS KEY..."));
        Run("key K LeftControl");
        Assert.True(Shows("LeftControl + K"));
        Assert.Contains("ToggleSettings = LeftControl + K", ConfigText);

        Restart();
        // After the restart neither K alone nor the old F7 opens the menu.
        Run("key K", "key F7");
        Assert.False(Shows("ORE AUTO PICKUP"));
        Run("key K LeftControl");
        Assert.True(Shows("ORE AUTO PICKUP"));
    }

    [Fact]
    public void CaptureIgnoresAModifierAloneAndEscapeCancels()
    {
        Run("key F7");
        Click("F7");
        // A modifier pressed on its own does not end capture. Escape cancels capture without
        // closing the menu and keeps F7.
        Run("key LeftShift");
        Assert.True(Shows("PRESS KEY..."));
        Run("key Escape");
        Assert.True(Shows("ORE AUTO PICKUP"));
        Assert.True(Shows("F7"));
        Assert.True(Shows("Shortcut change canceled"));
    }

    [Fact]
    public void OreFilterListsTintedOresAndChangesThem()
    {
        Run("key F7");
        Click("CONFIGURE ORES  >");
        Assert.True(Shows("6 discovered"));
        // The ore row carries the same tint that discovery logs for IRON, at full alpha.
        Assert.Equal("AAC2CEFF", ColorUtility.ToHtmlStringRGBA(Shown("Iron Ore").Color));
        Run("scroll 960 600 100");
        // Rock is STONE, so it starts as IGNORE. The scroll brings its row into view.
        Assert.Equal("IGNORE", RowButton("Rock").Text);
        Click(RowButton("Rock"));
        Assert.Equal("PICK UP", RowButton("Rock").Text);
        Assert.Contains("STONE = true", ConfigText);

        // The empty label is the filter field. Typing "iron" hides Gold Ore, yet DISABLE ALL still
        // writes GOLD = false, so it acts on every ore and the main page then counts 0 / 6.
        Click(Shown(""));
        Run("type iron");
        Assert.True(Shows("Iron Ore"));
        Assert.False(Shows("Gold Ore"));
        Click("DISABLE ALL");
        Assert.Contains("GOLD = false", ConfigText);
        Click("<  BACK TO SETTINGS");
        Assert.True(Shows("0 / 6 resource types enabled"));
    }

    [Fact]
    public void OreFilterMatchesIdsAndSaysWhenNothingMatches()
    {
        Run("key F7");
        Click("CONFIGURE ORES  >");
        Click(Shown(""));
        // "stone" is an id, not part of the name "Rock", so the filter matches ids as well as
        // names.
        Run("type stone");
        Assert.True(Shows("Rock"));
        Assert.False(Shows("Iron Ore"));
        Run("type zz");
        Assert.True(Shows("Nothing matches the filter."));
        // On the ore page X goes back to the main settings page instead of closing the menu.
        Click("X");
        Assert.True(Shows("ORE AUTO PICKUP"));
    }

    [Fact]
    public void OreFilterSaysWhenNoOreIsKnownYet()
    {
        foreach (var profile in Resources.FindObjectsOfTypeAll<DigMatterProfileSO>()) Object.Destroy(profile);
        Run("key F7");
        Click("CONFIGURE ORES  >");
        Assert.True(Shows("Ore types are not available yet. Enter a level and mine a resource."));
    }

    [Fact]
    public void NativeFontIsUsedWhereTheGameHasIt()
    {
        Run("key F7");
        // Removing carriage returns lets the "\n" prove the logged name ends there and is not
        // Jersey10-Regular2.
        Assert.Contains("native UI font: Jersey10-Regular\n", Log.Replace("\r", ""));
    }

    [Fact]
    public void SecondFontNameIsUsedWhereTheFirstIsMissing()
    {
        // The first loaded Font is removed and one named Jersey10-Regular2 is created, so the menu
        // has to use that second name.
        Object.Destroy(Resources.FindObjectsOfTypeAll<Font>()[0]);
        new Font("Jersey10-Regular2");
        Run("key F7");
        Assert.Contains("native UI font: Jersey10-Regular2", Log);
    }

    [Fact]
    public void DisablingOrDestroyingThePluginGivesBackInputAndRemovesThePatch()
    {
        // The prefix on CmdReleaseItem is the own-drop guard. Disabling the plugin with the menu
        // open must return Gameplay and lock the cursor, and quitting must do the same and also
        // remove the prefix.
        var release = AccessTools.Method(typeof(FirstPersonController), nameof(FirstPersonController.CmdReleaseItem));
        Assert.NotEmpty(Harmony.GetPatchInfo(release).Prefixes);
        Run("key F7");
        Host.Plugin.enabled = false;
        Assert.Equal(InputManager.InputState.Gameplay, InputState);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Host.Plugin.enabled = true;
        Run("key F7");
        Host.Quit();
        Assert.Equal(InputManager.InputState.Gameplay, InputState);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Empty(Harmony.GetPatchInfo(release).Prefixes);
    }
}
