/*
 * Drives the farm game through whole features by taps. Each test loads farm.json, optionally
 * edited, resets Engine and starts the scene, which returns the GameServer kept in server. Play
 * splits a script at semicolons and hands each step, such as a click or a wait, to Scene.Tap. It
 * then asserts that the captured console text holds each expected fragment, so most checks rest on
 * what the game prints. Tests also read game state directly through GameMain, GameCtrl,
 * PlayerPrefs and the egg slots. Parallel runs are off because Engine, Platform and the console
 * writer are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each feature played by taps on the scene that the example builds, against the server stand-in.</summary>
public class FarmTests : IDisposable
{
    /// <summary>
    /// Collects console text from Load onward. Play clears it before each script, so each assertion
    /// sees only that script's lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Set by Load from Scene.Start. Tests edit its state to make requests be refused, and
    /// RefusedSaleAndNetworkErrorToast disposes it mid-test.
    /// </summary>
    GameServer server;

    static GameMain Main => GameMain.GetInstance();
    static GameCtrl Ctrl => GameCtrl.GetInstance();

    /// <summary>
    /// change edits the parsed JSON before it is serialized again, so a test can alter config or
    /// lists before the scene reads them. Engine.Reset comes first so behaviours, timers, tweens,
    /// PlayerPrefs and the clock from an earlier test do not carry over.
    /// </summary>
    void Load(Action<JsonNode> change = null)
    {
        JsonNode state = JsonNode.Parse(File.ReadAllText("farm.json"));
        change?.Invoke(state);
        Engine.Reset();
        Console.SetOut(output);
        server = Scene.Start(state.ToJsonString());
    }

    /// <summary>Replays the taps and checks that what they printed holds each of the expected parts.</summary>
    string Play(string taps, params string[] expected)
    {
        // Fragments are found by substring search over the whole capture, so their order is not
        // checked, and one fragment may span two lines. The returned text lets a test also assert
        // what was not printed.
        output.GetStringBuilder().Clear();
        Array.ForEach(taps.Split(';'), Scene.Tap);
        Array.ForEach(expected, part => Assert.Contains(part, output.ToString()));
        return output.ToString();
    }

    /// <summary>
    /// Uses activeSelf, not activeInHierarchy, so the answer does not depend on whether a parent is
    /// hidden.
    /// </summary>
    static bool Slot(int pos) => Main.eggBtns[pos].gameObject.activeSelf;

    public void Dispose()
    {
        server.Dispose();
    }

    [Fact]
    public void StartLogsInAndShowsTheEggs()
    {
        Load();
        Assert.True(Main.isLogin);
        Assert.Equal("tk-1001", Main.GetGameData().playerInfo.token);
        // Slot 2 is the one later tests expect to appear after a lay or through the guide.
        Assert.Equal(new[] { true, true, false, true, false, false }, Enumerable.Range(0, 6).Select(Slot));
    }

    [Fact]
    public void SellingANormalEggAtHome()
    {
        Load();
        // The "\n" makes the interstitial at position 0 the very next line after the printed
        // multiplier text.
        Play("click GameMain.eggBtns[0]", "= \"X 1.5\"\n[ad] interstitial 0");
        Play("click EggCollectUI.normalSellBtn", "receiveCompleteText = \"1.5\"", "[analytics] complete_normalEgg");
        Assert.False(Slot(0));
        // Engine.Reset emptied PlayerPrefs in Load, so 1 means this single sale was counted.
        Assert.Equal(1, PlayerPrefs.GetInt("eggCount"));
    }

    [Fact]
    public void CollectingAGoldEggPlainlyAfterTwoSeconds()
    {
        Load();
        // The first tap on goldNormalGetBtn comes at once and must print "(nothing to tap there)".
        // Only after wait 2 does the plain collect pay 8.
        Play("click GameMain.eggBtns[1];click EggCollectUI.goldNormalGetBtn", "(nothing to tap there)");
        Play("wait 2;click EggCollectUI.goldNormalGetBtn", "receiveCompleteText = \"8\"", "[analytics] complete_goldEgg");
    }

    [Fact]
    public void DoublingAGoldEggByAd()
    {
        Load();
        // Doubling sends is_ad true with cost 10 and pays 16, twice the plain 8 of the test above.
        Play("click GameMain.eggBtns[1];click EggCollectUI.goldMultipleGetBtn", "\"is_ad\":true,\"cost\":10", "receiveCompleteText = \"16\"");
        Assert.Equal(1, Main.GetGameData().config.egg_gain_rate_times);
    }

    [Fact]
    public void NoDoublesLeftPlaysNoVideo()
    {
        // With no doubles left in the loaded config, the used-up text must show and no reward
        // video line may be printed.
        Load(state => state["config"]["egg_gain_rate_times"] = 0);
        Assert.DoesNotContain("[ad] reward video", Play("click GameMain.eggBtns[1];click EggCollectUI.goldMultipleGetBtn", "翻倍领取次数已用完！！"));
    }

    [Fact]
    public void CleaningAGarbageEggByAd()
    {
        Load();
        // Closing hides the panel without cleaning. With Platform's video setting off, the ad
        // fails and the failure text shows. With it back on, a second tap on the still-open panel
        // cleans, and slot 3 empties.
        Play("click GameMain.eggBtns[3];click EggCollectUI.closeRubbishBtn", "hide GameCtrl/eggCollectUI");
        Platform.settings["video"] = false;
        Play("click GameMain.eggBtns[3];click EggCollectUI.nowCleanRubbishBtn", "清除失败：");
        Platform.settings["video"] = true;
        Play("click EggCollectUI.nowCleanRubbishBtn", "hide GameCtrl/eggCollectUI");
        Assert.False(Slot(3));
    }

    [Fact]
    public void RefusedSaleAndNetworkErrorToast()
    {
        Load();
        // An empty eggs list on the server makes the sale fail: the error toast shows, the panel
        // hides and slot 0 keeps its egg.
        server.state["eggs"] = new JsonArray();
        Play("click GameMain.eggBtns[0];click EggCollectUI.normalSellBtn", "网络错误，请稍后重试", "hide GameCtrl/eggCollectUI");
        Assert.True(Slot(0));
        // With the server disposed, the gold collect must print that the egg was not sold and
        // close the panel.
        server.Dispose();
        Play("click GameMain.eggBtns[1];wait 2;click EggCollectUI.goldNormalGetBtn", "当前鸡蛋未卖出", "hide GameCtrl/eggCollectUI");
    }

    [Fact]
    public void TheAccelerateButtonIsGreyAtZero()
    {
        // At 5 uses the counter text reads 0. The button must be neither interactable nor have its
        // ButtonClickInterval enabled.
        Load(state => state["config"]["egg_mature_used_times"] = 5);
        Play("click GameCtrl.accelerateBtn", "accelerateVideoTimeText = \"0\"", "hide GameCtrl/accelerateUI/accelerateVideoGuideBtn");
        Button ad = Ctrl.accelerateUI.accelerateVideoBtn;
        Assert.False(ad.interactable || ad.GetComponent<ButtonClickInterval>().enabled);
    }

    [Fact]
    public void TheLayTimerRunsOutAndTheChickenLays()
    {
        Load();
        // Within the 4 s wait the countdown passes 00:00:01, the game requests game/egg/info and
        // slot 2 shows.
        Play("click GameCtrl.accelerateBtn;wait 4", "layProgressText = \"00:00:01\"", "[server] game/egg/info", "show GameMain/eggBtns[2]");
        Assert.True(Main.GetGameData().config.is_layed);
    }

    [Fact]
    public void RipeNowByAd()
    {
        Load();
        // One watched ripen video swaps the chicken sprite, plays the win clip, shows slot 2 and
        // closes the panel. The used count then reads 4.
        Play("click GameCtrl.accelerateBtn;click AccelerateUI.accelerateVideoBtn", "chicken = chickenSprites[1]", "play AudioCtrl/audioSource winClip", "show GameMain/eggBtns[2]", "hide GameCtrl/accelerateUI");
        Assert.Equal(4, Main.GetGameData().config.egg_mature_used_times);
    }

    [Fact]
    public void RipeNowFailedVideoAndRefusal()
    {
        Load();
        Platform.settings["video"] = false;
        // With video off, the first ad tap fails, and the tap right after it finds nothing to tap.
        Play("click GameCtrl.accelerateBtn;click AccelerateUI.accelerateVideoBtn;click AccelerateUI.accelerateVideoBtn", "视频观看失败，请重试。", "(nothing to tap there)");
        Platform.settings["video"] = true;
        // After a 1 s wait the button can be tapped again. The server now holds 5 uses and answers
        // with the network error toast.
        server.state["config"]["egg_mature_used_times"] = 5;
        Play("wait 1;click AccelerateUI.accelerateVideoBtn", "网络错误，请稍后重试");
    }

    [Fact]
    public void TheGuideButtonShowsAGoldEggThatSendsNoRequest()
    {
        // With the guide not complete, the panel hides the ad button and shows the guide button
        // instead. The guide egg in slot 2 pays 55 and opens HelpUI's panel without printing any
        // [server] line.
        Load(state => state["is_complete_guide"] = false);
        Play("click GameCtrl.accelerateBtn", "hide GameCtrl/accelerateUI/accelerateVideoBtn");
        Play("click AccelerateUI.accelerateVideoGuideBtn;click GameMain.eggBtns[2]", "hide GameCtrl/accelerateUI", "goldRedpacketpriceText = \" 5\"");
        Assert.DoesNotContain("[server]", Play("click EggCollectUI.goldMultipleGetBtn", "show HelpUI/panel", "receiveCompleteText = \"55\""));
    }

    [Fact]
    public void TheFriendListAndAnExpiredFriend()
    {
        Load();
        Play("click GameCtrl.friendBtn", "headIcon = avatar/lily.png", "nameText = \"Tom\"", "countDownText = \"00:00:04\"");
        // Tom's 00:00:04 countdown has run out, so only Lily stays in friendList and one item is
        // left under the list's parent.
        Play("wait 4");
        Assert.Equal("Lily", FriendManager.GetInstance().friendList.Single().nickname);
        Assert.Single(Ctrl.friendUI.parent.children);
    }

    [Fact]
    public void StealingAnEggThenTheCooldownRefuses()
    {
        Load();
        // Stealing opens Lily's home with slots 0 and 2 filled and slot 1 empty. Selling there
        // sends her nickname.
        Play("click GameCtrl.friendBtn;click FriendItem.stealEggBtn", "stealEggNameText = \"Lily\"", "[analytics] parttake_stealEgg");
        Assert.Equal(new[] { true, false, true }, new[] { 0, 1, 2 }.Select(Slot));
        Play("click GameMain.eggBtns[0];click EggCollectUI.normalSellBtn", "\"nickname\":\"Lily\"", "receiveCompleteText = \"3\"");
        Play("click GameMain.eggBtns[2];click EggCollectUI.goldMultipleGetBtn", "receiveCompleteText = \"12\"");
        Assert.Equal(1, Main.GetGameData().config.egg_gain_rate_times);
        // A second steal straight after must be refused by the cooldown.
        Play("click GameCtrl.friendBtn;click FriendItem.stealEggBtn", "冷却时间未到，不能偷蛋");
    }

    [Fact]
    public void StealingFromAnUnknownFriendIsLogged()
    {
        Load();
        // An empty friends list on the server makes it answer "no such friend", and the player
        // must stay at home.
        server.state["friends"] = new JsonArray();
        Play("click GameCtrl.friendBtn;click FriendItem.stealEggBtn", "偷蛋失败：\"no such friend\"");
        Assert.True(Main.isSelfHome);
    }

    [Fact]
    public void TheClockInBarrageReplays()
    {
        Load();
        // 2.2 s after opening, the first barrage item sits at y -100. After 9 s more every item
        // has been removed.
        Play("click GameCtrl.clockInBtn;wait 2.2");
        Assert.Equal(-100f, Ctrl.clockInUI.parent.children[0].localPosition.y);
        Play("wait 9");
        Assert.Empty(Ctrl.clockInUI.parent.children);
        string shown = Play("click ClockInUI.backBtn;click GameCtrl.clockInBtn;wait 9", "nameText = \"Lily\"", "nameText = \"Bob\"");
        // Split gives one part more than the matches, so 5 parts mean four clock-in time lines in
        // the replay.
        Assert.Equal(4, shown.Split("打卡时间").Length - 1);
    }

    [Fact]
    public void NoClockInNamesShowNoItems()
    {
        Load(state => state["clockIn"] = new JsonArray());
        // An empty clockIn list must print no barrageItem within 3 s.
        Assert.DoesNotContain("barrageItem", Play("click GameCtrl.clockInBtn;wait 3"));
    }

    [Fact]
    public void RemovingTheAccount()
    {
        Load();
        // Closing only hides the panel. A server token other than tk-1001 makes removal fail with
        // the network toast.
        Play("click GameCtrl.accountCancellationBtn;click AccountCancellationUI.closeBtn", "hide GameCtrl/accountCancellationUI");
        server.state["playerInfo"]["token"] = "another";
        Play("click GameCtrl.accountCancellationBtn;click AccountCancellationUI.accountCancellationBtn", "网络错误，请稍后重试");
        server.state["playerInfo"]["token"] = "tk-1001";
        // With the token restored, removal calls game/user/remove and signs out. After that, the
        // player counts as a guest, so a further tap sends no request.
        Play("click AccountCancellationUI.accountCancellationBtn", "[server] game/user/remove", "[sign-in] signed out");
        Assert.DoesNotContain("[server]", Play("click AccountCancellationUI.accountCancellationBtn", "游客，不能注销账号"));
    }

    [Fact]
    public void TheEnergyPickupGoesBackToThePool()
    {
        Load();
        // Single asserts exactly one Energy behaviour exists after Load.
        GameObject energy = Engine.behaviours.OfType<Energy>().Single().gameObject;
        Assert.NotNull(energy.GetComponent<Energy>().image.sprite);
        Play("wait 2.3");
        Assert.True(energy.activeSelf);
        Assert.Null(energy.GetComponent<Rigidbody>());
        // 0.5 s later it is hidden and back in ObjectPool's pool.
        Play("wait 0.5", "hide Energy");
        Assert.Contains(energy, ObjectPool.instance.pool);
    }
}
