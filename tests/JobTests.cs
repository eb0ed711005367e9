/*
 * Drives the game through the Play harness as a player would: Play.Start sets up a session with
 * the listed saved prefs, Play.Run feeds scripted clicks, opens, closes, calls and waits, and each
 * test then reads back prefs, widget state, GameObject positions and the text log in Play.Output.
 * The tests cover reminders, continuing a saved game, sharing, the level map, playing and winning
 * levels, hints, the shop and paid purchases, analytics and the winter decoration. Purchases
 * succeed only after a test sets UnityPurchasing.paid to true. Several tests call Play.Start more
 * than once and rely on each call beginning again from the prefs it is given.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// One test a job of the game, typed as a player would, then the rules those jobs rest on.
public class JobTests
{
    /// <summary>
    /// Finds a scene object by name and returns its Step component; a name that is not in the scene
    /// makes GameObject.Find return null, so the call throws instead of returning null.
    /// </summary>
    static Step Cell(string name) => GameObject.Find(name).GetComponent<Step>();

    /// <summary>
    /// Counts the Step components under Container, inactive ones included because of the true flag,
    /// so hidden cells still count toward a pack's map size.
    /// </summary>
    static int MapCells() => GameObject.Find("Container").transform.GetComponentsInChildren<Step>(true).Length;

    [Fact]
    public void ReminderToggleSchedulesThenCancels()
    {
        Play.Start();
        Play.Run("click ToggleNotification");
        int id = Play.Pref("notifid");
        Assert.Equal(0, Play.Pref("noteStatus"));
        // 43200 seconds is twelve hours; the same id read from the notifid pref is the key into
        // the pending table.
        Assert.Equal(43200, LocalNotification.pending[id].timeout);
        Assert.DoesNotContain("Notice_", LocalNotification.pending[id].message);
        // A second click cancels: noteStatus flips to 1 and the pending entry under that id is
        // gone.
        Play.Run("click ToggleNotification");
        Assert.Equal(1, Play.Pref("noteStatus"));
        Assert.False(LocalNotification.pending.ContainsKey(id));
    }

    [Fact]
    public void OlderReminderRepeatsDailyAndIosOneOnlyStoresTheChoice()
    {
        Play.Start();
        NotificationSystem.SendNote();
        // SendNote schedules with 86400 seconds, one full day, unlike the 43200 used by the
        // toggle.
        Assert.Equal(86400, LocalNotification.pending[Play.Pref("notifid")].timeout);
        var toggle = new GameObject("IosToggle");
        toggle.AddComponent<UIToggle>().value = true;
        toggle.AddComponent<iOSNotificationSystem>();
        // The iOS toggle only saves the choice in noteStatus and writes a log line, checked next.
        Play.Run("click IosToggle");
        Assert.Equal(0, Play.Pref("noteStatus"));
        Assert.Contains("Уведомление ИОС отправлено", Play.Output.ToString());
    }

    [Fact]
    public void ContinueResumesTheSavedLevelOfTheSavedPack()
    {
        Play.Start();
        // With no saved pack, level or start flag, the continue window stays hidden.
        Assert.False(Play.Active("ContinueWnd"));
        Play.Start(("saved_pack", 2), ("cur_level", 3), ("start_level_flag", 1));
        // The extra wait of 0.3 seconds lets the delayed level label appear before it is read.
        Play.Run("click ButtonContinue", "close MainMenu", "open LevelWnd", "wait 0.3");
        Assert.Equal(2, Play.Pref("pack_number"));
        Assert.Equal("Level: 3", Play.Text("LevelNumber"));
        Assert.True(Play.Active("Cell8"));
    }

    [Fact]
    public void ShareButtonsOpenEscapedLinks()
    {
        Play.Start();
        Play.Run("call GameController ShareVK", "call GameController ShareTwitter", "call GameController ShareFacebook");
        string output = Play.Output.ToString();
        // Spaces are escaped as +, & as %26 and :// as %3A%2F%2F, so each parameter stays inside
        // its own query field.
        Assert.Contains("OpenURL http://vk.com/share.php?title=Tube+puzzle&description=Turn+the+cells+until+every+tube+lines+up+%26+the+boilers+run&image=https%3A%2F%2Fexample.com%2Ficon.png&url=https%3A%2F%2Fexample.com%2Fgame", output);
        Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=Turn+the+cells", output);
        Assert.Contains("OpenURL http://www.facebook.com/dialog/feed?app_id=0&link=https%3A%2F%2Fexample.com%2Fgame&picture=", output);
    }

    [Fact]
    public void MapShowsProgressAndClearsOnClose()
    {
        Play.Start(("pack_number", 1), ("win_level", 3));
        Play.Run("open MapWnd");
        // Pack 1 has 25 level cells; the same count after reopening shows the cells are cleared on
        // close and not added twice.
        Assert.Equal(25, MapCells());
        Assert.Equal(3803, GameObject.Find("Container").GetComponent<UIWidget>().height);
        // With win_level 3, cell 3 shows done, cell 4 is the next one and can be pressed, and cell
        // 5 shows closed.
        Assert.True(Cell("3").done_img.activeSelf);
        Assert.True(Cell("4").next_img.activeSelf && Play.Enabled("4"));
        Assert.True(Cell("5").closed_img.activeSelf);
        // The scroll starts at -1330 for three wins; the Levels10 purchase button stays enabled
        // while levels remain.
        Assert.Equal(-1330f, GameObject.Find("Scroll").transform.localPosition.y);
        Assert.True(Play.Enabled("Levels10"));
        // Clicking a closed cell does not open the level window.
        Play.Run("click 5");
        Assert.False(Play.Active("LevelWnd"));
        Play.Run("close MapWnd", "open MapWnd");
        Assert.Equal(25, MapCells());
    }

    [Fact]
    public void MapProgressWithNoneHalfOrAllWon()
    {
        Play.Start(("pack_number", 1));
        Play.Run("open MapWnd");
        // With no wins, cell 1 is the next level and cell 2 cannot be pressed.
        Assert.True(Cell("1").next_img.activeSelf && !Cell("1").done_img.activeSelf);
        Assert.False(Play.Enabled("2"));
        Play.Start(("pack_number", 1), ("win_level", 12));
        Play.Run("open MapWnd");
        // After 12 wins the scroll sits at minus the y of cell 13, the next level to play.
        Assert.Equal(-GameObject.Find("13").transform.localPosition.y, GameObject.Find("Scroll").transform.localPosition.y);
        Play.Start(("pack_number", 1), ("win_level", 25));
        Play.Run("open MapWnd");
        Assert.True(Cell("25").done_img.activeSelf);
        Assert.False(Play.Enabled("Levels10"));
        // With all 25 won, the scroll goes 729 past the last cell and the Levels10 button turns
        // off.
        Assert.Equal(-(GameObject.Find("25").transform.localPosition.y + 729), GameObject.Find("Scroll").transform.localPosition.y);
        Play.Start(("pack_number", 2));
        Play.Run("open MapWnd");
        // Pack 2 has 3 cells, which gives a container height of 307 against 3803 for pack 1.
        Assert.Equal(307, GameObject.Find("Container").GetComponent<UIWidget>().height);
    }

    [Fact]
    public void OpenAllLevelsToggle()
    {
        Play.Start(("pack_number", 1), ("win_level", 3));
        // Turning the toggle on stores open_levels 1 and makes far cells such as 20 playable while
        // done marks still follow win_level.
        Play.Run("open MapWnd", "click ToggleOpenLevels");
        Assert.Equal(1, Play.Pref("open_levels"));
        Assert.True(Play.Enabled("20") && Cell("20").next_img.activeSelf);
        Assert.True(Cell("3").done_img.activeSelf && !Cell("4").done_img.activeSelf);
        // The setting survives closing and reopening the map; turning it off locks cell 20 again.
        Play.Run("close MapWnd", "open MapWnd");
        Assert.True(Play.Enabled("20"));
        Play.Run("click ToggleOpenLevels");
        Assert.Equal(0, Play.Pref("open_levels"));
        Assert.False(Play.Enabled("20"));
    }

    [Fact]
    public void ChosenLevelIsPlayedAndWon()
    {
        Play.Start(("pack_number", 1));
        Play.Run("open MapWnd", "click 1");
        Assert.True(Play.Active("Mechanism2") && !Play.Active("Mechanism1"));
        Vector3 entry = GameObject.Find("Cell1").transform.position, boiler = GameObject.Find("Boiler3").transform.position;
        Assert.Equal(entry.x, boiler.x);
        // The boiler is placed at the entry cell's x and 75 plus 30, so 105 units, above its y.
        Assert.Equal(entry.y + 75 + 30, boiler.y);
        Assert.Equal(1, Play.Pref("start_level_flag"));
        // The gear tween is read before solving so its duration can be compared on level 1 and
        // later on level 2.
        var gear = GameObject.Find("Gear").GetComponent<UITweener>();
        Play.Solve();
        var lamps = GameObject.Find("Cell2").transform.GetComponentsInChildren<TweenColor>(true);
        // After the win, the first two of the six lamps under Cell2 are active and the rest stay
        // off.
        Assert.Equal(new[] { true, true, false, false, false, false }, lamps.Select(l => l.gameObject.activeSelf));
        Assert.Equal(4f, lamps[0].duration);
        Assert.Equal(0.4f, gear.duration, 3);
        Assert.Equal(1f, GameObject.Find("Glow").GetComponent<UITweener>().duration);
        Assert.Equal(0.5f, GameObject.Find("Steam").GetComponent<UITweener>().duration, 3);
        // Winning sets win_level to 1, clears start_level_flag and logs a Won event named
        // pack.level, here 1.1.
        Assert.Equal(1, Play.Pref("win_level"));
        Assert.Equal(0, Play.Pref("start_level_flag"));
        Assert.Contains("GA event Level / Won / Level number: 1.1", Play.Output.ToString());
        Play.Run("close LevelWnd", "open MapWnd", "click 2");
        // Level 2 of pack 1 sets the gear duration to 2 seconds, against 0.4 on level 1.
        Assert.Equal(2f, gear.duration, 3);
    }

    [Fact]
    public void HalfTurnedStraightTubeWinsAndWinLevelNeverDrops()
    {
        Play.Start(("pack_number", 2), ("win_level2", 1));
        // A single click on Cell4 wins level 2 of pack 2, so win_level2 goes from 1 to 2.
        Play.Run("open MapWnd", "click 2", "click Cell4");
        Assert.Equal(2, Play.Pref("win_level2"));
        Play.Run("close LevelWnd", "open MapWnd", "click 1");
        // Winning level 1 again leaves win_level2 at 2, so a replay never lowers progress.
        Play.Solve();
        Assert.Equal(2, Play.Pref("win_level2"));
    }

    [Fact]
    public void HintWithNoneLeftPausesAndOpensTheShop()
    {
        Play.Start(("pack_number", 1));
        Play.Run("open MapWnd", "click 1", "wait 1.5");
        // After 1.5 seconds the timer shows 1.
        Assert.Equal("1", Play.Text("Timer"));
        Play.Run("click ButtonPrompt", "wait 1.5");
        // Asking for a hint with none left opens the shop, sets BombPause and hides the bottom ad
        // block.
        Assert.True(Play.Active("ShopWnd") && BombScript.BombPause);
        Assert.False(Play.Active("AdBottomBlock"));
        // The timer still shows 1 after another 1.5 seconds, so the pause stops it.
        Assert.Equal("1", Play.Text("Timer"));
    }

    [Fact]
    public void HintsLimitedAndUnlimited()
    {
        Play.Start(("pack_number", 1), ("win_level", 24), ("CountPrompt", 2));
        Play.Run("open MapWnd", "click 25", "click ButtonPrompt");
        // One hint on level 25 leaves exactly one cell whose rotateState equals its
        // solved_rotation.
        Assert.Single(CellManager.cell_list, c => Level.level_list[c.cell_ID].GetComponent<CellGetChild>().rotateState == c.solved_rotation);
        Assert.Equal(1, Play.Pref("CountPrompt"));
        Assert.Equal("1", Play.Text("CountPrompt"));
        // A hint spends one prompt, 2 becoming 1, and does not count as a win, so win_level stays
        // 24.
        Assert.Equal(24, Play.Pref("win_level"));
        Assert.Contains("GA event Level / Prompts / Level number: 1.25", Play.Output.ToString());
        Play.Start(("pack_number", 1), ("CountPrompt", -1));
        Play.Run("open MapWnd", "click 1", "click ButtonPrompt");
        // A count of -1 means unlimited: it is not lowered, the label is empty and one hint is
        // enough to win level 1.
        Assert.Equal(-1, Play.Pref("CountPrompt"));
        Assert.Equal(string.Empty, Play.Text("CountPrompt"));
        Assert.Equal(1, Play.Pref("win_level"));
    }

    [Fact]
    public void ShopShowsHintsRewardsVideoAndReturnsToTheLevel()
    {
        Play.Start(("pack_number", 1), ("CountPrompt", 5));
        Play.Run("open MapWnd", "click 1", "open ShopWnd");
        Assert.Equal("5", Play.Text("CountPromptShop"));
        Assert.False(Play.Active("MechanismWnd") || Play.Active("TutorialShare"));
        Assert.True(Play.Enabled("ButtonUnlimit"));
        // Marking a rewarded video as seen and waiting 0.05 seconds grants one hint, 5 becoming 6.
        AdManager.Instance.isRewardedVideo = true;
        Play.Run("wait 0.05");
        Assert.Equal("6", Play.Text("CountPromptShop"));
        Assert.Contains("GA event Buy / 1 Hint", Play.Output.ToString());
        // Disabling the shop brings the level window back with the updated count.
        Play.Run("call ShopWnd Disable");
        Assert.True(Play.Active("MechanismWnd"));
        Assert.Equal("6", Play.Text("CountPrompt"));
    }

    [Fact]
    public void ShareGivesTwoHintsOnceAnHour()
    {
        Play.Start(("CountPrompt", 1));
        Play.Run("open ShopWnd");
        Assert.True(Play.Enabled("ButtonShare"));
        Play.Run("call ShopWnd PromptShare");
        // Sharing adds two hints, 1 becoming 3; reopening the shop then shows the share button
        // disabled.
        Assert.Equal(3, Play.Pref("CountPrompt"));
        Assert.Equal("3", Play.Text("CountPromptShop"));
        Play.Run("close ShopWnd", "open ShopWnd");
        Assert.False(Play.Enabled("ButtonShare"));
    }

    [Fact]
    public void ShareCooldownEndsAfterAnHourAndUnlimitedHintsStay()
    {
        // The current time is read before Start; 3590 seconds ago is still inside the hour, 3601
        // seconds is past it.
        int now = AdManager.Instance.GetCurrentDate();
        Play.Start(("dateShare", now - 3590));
        Play.Run("open ShopWnd");
        Assert.False(Play.Enabled("ButtonShare"));
        Play.Start(("dateShare", now - 3601), ("CountPrompt", -1));
        Play.Run("open ShopWnd");
        Assert.True(Play.Enabled("ButtonShare"));
        Play.Run("call ShopWnd PromptShare");
        // Sharing with unlimited hints keeps -1 and still stamps dateShare with the current time
        // or later.
        Assert.Equal(-1, Play.Pref("CountPrompt"));
        Assert.True(Play.Pref("dateShare") >= now);
    }

    [Fact]
    public void PurchaseIsRefusedUnpaidAndAddsHintsWhenPaid()
    {
        Play.Start(("CountPrompt", 1));
        Play.Run("open ShopWnd", "call ShopWnd Prompt10");
        // Without payment the purchase fails, the count stays 1 and OnPurchaseFailed is logged.
        Assert.Equal(1, Play.Pref("CountPrompt"));
        Assert.Contains("OnPurchaseFailed", Play.Output.ToString());
        UnityPurchasing.paid = true;
        // Once paid, ten hints give 11; restoring purchases only logs that it is unsupported on
        // this platform.
        Play.Run("call ShopWnd Prompt10", "call GameController RestorePurchases");
        Assert.Equal(11, Play.Pref("CountPrompt"));
        Assert.Equal("11", Play.Text("CountPromptShop"));
        Assert.Contains("GA event Buy / 10 Hints / 1.99$", Play.Output.ToString());
        Assert.Contains("GA transaction T", Play.Output.ToString());
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Play.Output.ToString());
    }

    [Fact]
    public void EachPaidHintPurchaseTakesEffect()
    {
        Play.Start(("CountPrompt", 2));
        UnityPurchasing.paid = true;
        Play.Run("open ShopWnd", "call ShopWnd Prompt35", "call ShopWnd Prompt55");
        // The two packs together raise the count from 2 to 102.
        Assert.Equal(102, Play.Pref("CountPrompt"));
        Play.Run("call ShopWnd PromptUnlim", "call ShopWnd Prompt10");
        // Unlimited sets the count to -1 and keeps the old 102 in CountPromptBeforeUseUnlim; a
        // later Prompt10 leaves -1.
        Assert.Equal(-1, Play.Pref("CountPrompt"));
        Assert.Equal(102, Play.Pref("CountPromptBeforeUseUnlim"));
        Assert.False(Play.Enabled("ButtonUnlimit"));
        Assert.True(Play.Enabled("UnlimRemoveAdsShop"));
        Assert.Equal(string.Empty, Play.Text("CountPromptShop"));
        Play.Run("close ShopWnd");
        // The test ends by firing stop_unlim_prompts after the shop window is closed.
        EventManager.TriggerEvent("stop_unlim_prompts");
    }

    [Fact]
    public void PaidAdRemovalAloneAndWithUnlimitedHints()
    {
        Play.Start(("CountPrompt", 4));
        UnityPurchasing.paid = true;
        Play.Run("open ShopWnd", "open PackagesWnd", "call ShopWnd AdDelete");
        // Ad removal sets ad_delete to 1 and leaves the 4 hints as they are.
        Assert.Equal(1, Play.Pref("ad_delete"));
        Assert.Equal(4, Play.Pref("CountPrompt"));
        // The combined offer makes hints unlimited, keeps 4 as the prior count and disables all
        // three unlimited buttons.
        Play.Run("call ShopWnd BuyUnlimAds");
        Assert.Equal(-1, Play.Pref("CountPrompt"));
        Assert.Equal(4, Play.Pref("CountPromptBeforeUseUnlim"));
        Assert.False(Play.Enabled("UnlimRemoveAdsShop") || Play.Enabled("ButtonUnlimit") || Play.Enabled("UnlimRemoveAdsPack"));
    }

    [Fact]
    public void Pack3OpensOncePaidAndThenLeadsToItsMap()
    {
        Play.Start(("pack_number", 1));
        Play.Run("open PackagesWnd", "call PackagesWnd GetPack3");
        // Unpaid, the first call leaves pack3_open at 0.
        Assert.Equal(0, Play.Pref("pack3_open"));
        UnityPurchasing.paid = true;
        Play.Run("call PackagesWnd GetPack3");
        Assert.Equal(1, Play.Pref("pack3_open"));
        Assert.Equal("pack3_enabled_normal", GameObject.Find("ButtonPack3").GetComponent<UIButton>().normalSprite);
        Assert.False(Play.Active("PricePack3") || Play.Active("LightPack3"));
        // Once the pack is open, the same call switches to pack 3 and shows its 3-cell map instead
        // of buying again.
        Play.Run("call PackagesWnd GetPack3");
        Assert.Equal(3, Play.Pref("pack_number"));
        Assert.False(Play.Active("PackagesWnd"));
        Assert.Equal(3, MapCells());
    }

    [Fact]
    public void TenMoreLevelsStopAtTheEndOfThePack()
    {
        Play.Start(("pack_number", 1), ("win_level", 3));
        UnityPurchasing.paid = true;
        // Each purchase adds 10 won levels, 3 to 13 to 23, and a third stops at 25, the end of the
        // pack.
        Play.Run("open MapWnd", "call MapWnd BuyLevels", "call MapWnd BuyLevels");
        Assert.Equal(23, Play.Pref("win_level"));
        Assert.True(Play.Enabled("24") && Play.Enabled("Levels10"));
        Play.Run("call MapWnd BuyLevels");
        Assert.Equal(25, Play.Pref("win_level"));
        Assert.False(Play.Enabled("Levels10"));
    }

    [Fact]
    public void AnalyticsReportsSessionScreenRestartAndQuit()
    {
        Play.Start(("pack_number", 2));
        // Quitting logs the session stop after start, screen and restart events, the level named
        // 2.1.
        Play.Run("open MapWnd", "click 1", "call GAv4 SendRestartLevel", "quit");
        string output = Play.Output.ToString();
        Assert.Contains("GA session start", output);
        Assert.Contains("GA screen Game", output);
        Assert.Contains("GA event Level / Restarted / Level number: 2.1", output);
        Assert.Contains("GA session stop", output);
    }

    [Fact]
    public void LevelLabelShowsTheNumberAfterAFifthOfASecond()
    {
        Play.Start(("pack_number", 1), ("win_level", 3));
        Play.Run("open MapWnd", "click 4");
        // Right after the click the label is not yet set; after 0.2 seconds it reads Level: 4.
        Assert.NotEqual("Level: 4", Play.Text("LevelNumber"));
        Play.Run("wait 0.2");
        Assert.Equal("Level: 4", Play.Text("LevelNumber"));
    }

    [Fact]
    public void PackagesWindowBelowAndAt25Wins()
    {
        Play.Start(("win_level", 24), ("win_level2", 1));
        Play.Run("open PackagesWnd");
        // Scores read won over total for each pack: 24/25, 1/3 and 0/3.
        Assert.Equal(new[] { "24/25", "1/3", "0/3" }, new[] { "Score1", "Score2", "Score3" }.Select(Play.Text));
        // At 24 wins pack 2 stays locked with no icon or light; at 25 wins all three appear.
        Assert.False(Play.Enabled("ButtonPack2") || Play.Active("IconPack2") || Play.Active("LightPack2"));
        Assert.False(GameObject.Find("UnlimRemoveAdsPack").GetComponent<UIButton>().enabled);
        Play.Start(("win_level", 25));
        Play.Run("open PackagesWnd");
        Assert.True(Play.Enabled("ButtonPack2") && Play.Active("IconPack2") && Play.Active("LightPack2"));
        // Reopening stores level2_light 1 and hides the light, so it shows only once.
        Play.Run("close PackagesWnd", "open PackagesWnd");
        Assert.Equal(1, Play.Pref("level2_light"));
        Assert.False(Play.Active("LightPack2"));
    }

    [Fact]
    public void WinterDecorationFollowsTheSetting()
    {
        Play.Start();
        // Snow is shown by default; with winter off, reopening the Winter object leaves it
        // inactive.
        Assert.True(Play.Active("Snow"));
        GameObject.Find("GameController").GetComponent<GameController>().winter = false;
        Play.Run("close Winter", "open Winter");
        Assert.False(Play.Active("Winter"));
    }
}
