/*
 * Plays through reward flows: daily signing, daily and achievement tasks, the reward panel and its
 * double button, dropped coins, and the prize pop-up. SignTheFirstWeek, TakeTheDaysDroppedCoins
 * and ClaimedElsewhere have no Fact attribute. Each is named in Fresh.Outside by the Fact that
 * continues from it with Play.Start, while the other Facts start as a guest. Buy, Drag and
 * CloseReward are the moves these flows share.
 */
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Play;

public class RewardTests
{
    static MainPanel Main => Play.Panel<MainPanel>(UIID.MainPanel);
    static GetPropertyPanel Reward => Play.Panel<GetPropertyPanel>(UIID.GetPropertyPanel);

    static CreditTaskItemBase[] Rows(CreditTaskPanel panel, string group) =>
        Play.Get<System.Collections.Generic.List<CreditTaskItemBase>>(Play.Get<object>(panel, group), "m_Items").ToArray();

    static void Buy()
    {
        // When the buy button is hidden, the gas-not-enough button opens a reward whose double is
        // taken, and one frame passes before buying.
        if (!Shown(Main, "m_BtnBuy"))
        {
            Play.Tap(Main, "m_BtnGasNotEnough");
            Play.Tap(Reward, "m_BtnDouble");
            Play.Frames(1);
        }
        Play.Tap(Main, "m_BtnBuy");
    }

    /// <summary>
    /// Drags the pig in slot from onto the game object of slot to, which merges two pigs in the
    /// calls below.
    /// </summary>
    static void Drag(int from, int to) => Play.Drag(from, Slot(to).gameObject);


    static void CloseReward()
    {
        // Waits 35 frames before tapping close, then polls until the reward panel is gone, so the
        // caller's next step sees no reward.
        Play.Frames(35);
        Play.Tap(Reward, "m_BtnClose");
        Play.Until(() => Reward == null);
    }

    // The first day's sign and extra sign, then as if the seventh sign was taken yesterday.
    public void SignTheFirstWeek()
    {
        // Not a Fact; SignPaysThenExtraSignAfterAdEveryWeek names it in Fresh.Outside.
        Play.StartAsGuest();
        Play.Tap(Main, "m_BtnSign");
        var sign = Play.Panel<CreditSignPanel>(CreditUI.CreditSignPanel);
        var days = sign.GetComponentsInChildren<CreditSignItemBase>();
        Assert.Equal(7, days.Length);
        Assert.Equal("700", Play.Text(days[6], "m_TxtReward"));
        Assert.True(Play.Get<GameObject>(days[0], "m_ObjToday").activeSelf);
        Assert.Equal("奖励", Play.Text(sign, "m_TxtBtnName"));
        Assert.False(Shown(Main, "m_ObjRedpointTask"));

        // The first sign pays 100 and turns the button label to the extra-sign text.
        Play.Tap(sign, "m_BtnSign");
        Play.Until(() => Reward != null);
        Assert.Contains(">100<", Play.Text(Reward, "m_TxtMainValue"));
        Assert.True(Play.Get<GameObject>(days[0], "m_ObjSigned").activeSelf);
        Assert.Equal("额外再签", Play.Text(sign, "m_TxtBtnName"));
        Assert.True(Shown(Main, "m_BtnSign"));
        CloseReward();

        // The extra sign brings coins to 300, i.e. 200 more. After it, the sign button is disabled
        // and the main screen's sign button is hidden.
        Play.Tap(sign, "m_BtnSign");
        Play.Until(() => Reward != null);
        Assert.Equal("金币: 300", Play.Text(Main, "m_TxtCoins"));
        Assert.False(Play.Get<Button>(sign, "m_BtnSign").interactable);
        Assert.False(Shown(Main, "m_BtnSign"));
        Assert.False(Shown(Main, "m_ObjRedpointTask"));

        var signData = DataClassHandler<CreditLocalData>.data.signData;
        signData.signId = 7;
        signData.passDay = signData.GetPassDay() - 1;
        // The SetDataDirty calls and the focus loss write this altered state for the next run to
        // load.
        signData.SetDataDirty();
        DataClassHandler<GameInfoData>.data.m_DayOfWeeks = -1;
        DataClassHandler<GameInfoData>.data.SetDataDirty();
        EngineHost.SendFocus(false);
    }

    [Fact]
    public void SignPaysThenExtraSignAfterAdEveryWeek()
    {
        if (Fresh.Outside(nameof(SignTheFirstWeek))) return;
        // Continuing from that save, the sign panel starts over at day 0, unsigned. Sign and extra
        // sign raise 300 coins to 600.
        Play.Start();
        Play.Until(() => Main != null);
        Play.Tap(Main, "m_BtnSign");
        var sign = Play.Panel<CreditSignPanel>(CreditUI.CreditSignPanel);
        var days = sign.GetComponentsInChildren<CreditSignItemBase>();
        Assert.True(Play.Get<GameObject>(days[0], "m_ObjToday").activeSelf);
        Assert.False(Play.Get<GameObject>(days[0], "m_ObjSigned").activeSelf);
        Play.Tap(sign, "m_BtnSign");
        Play.Until(() => Reward != null);
        Assert.Contains(">100<", Play.Text(Reward, "m_TxtMainValue"));
        Assert.True(Play.Get<GameObject>(days[0], "m_ObjSigned").activeSelf);
        CloseReward();

        Play.Tap(sign, "m_BtnSign");
        Play.Until(() => Play.Text(Main, "m_TxtCoins") == "金币: 600");
        Assert.False(Play.Get<Button>(sign, "m_BtnSign").interactable);
    }

    [Fact]
    public void TasksCountMergesAndBuysAndPayOnClaim()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        Play.Tap(Main, "m_BtnTask");
        var tasks = Play.Panel<CreditTaskPanel>(CreditUI.CreditTaskPanel);
        // Two daily tasks and three achievements are listed; the toggle switches which group is
        // visible.
        Assert.Equal(new[] { "合并小猪10次", "购买小猪10次" }, Rows(tasks, "m_GroupDaily").Select(r => Play.Text(r, "m_TxtTitle")));
        Assert.Equal(3, Rows(tasks, "m_GroupAchievement").Length);
        Play.Get<Toggle>(tasks, "m_ToggleAchieve").isOn = true;
        Assert.True(Shown(tasks, "m_GroupAchievement") && !Shown(tasks, "m_GroupDaily"));
        Play.Tap(tasks, "m_BtnClose");

        // Ten buys and one merge make the buy task 10/10 and the merge task 1/10. They light the
        // task red dot, which opening the panel clears.
        for (int i = 0; i < 10; i++)
        {
            Buy();
        }
        Drag(0, 1);
        Assert.True(Shown(Main, "m_ObjRedpointTask"));
        Play.Tap(Main, "m_BtnTask");
        tasks = Play.Panel<CreditTaskPanel>(CreditUI.CreditTaskPanel);
        Assert.False(Shown(Main, "m_ObjRedpointTask"));
        var rows = Rows(tasks, "m_GroupDaily");
        Assert.Equal("1/10", Play.Text(rows[0], "m_TxtProgress"));
        Assert.Equal("10/10", Play.Text(rows[1], "m_TxtProgress"));
        Assert.False(Play.Get<Button>(rows[0], "m_BtnClaim").interactable);
        // An unfinished task's claim button is not interactable, so after 20 frames no reward has
        // appeared.
        Play.Tap(rows[0], "m_BtnClaim");
        Play.Frames(20);
        Assert.Null(Reward);

        Play.Tap(rows[1], "m_BtnClaim");
        Play.Until(() => Reward != null);
        Assert.Contains(">300<", Play.Text(Reward, "m_TxtMainValue"));
        Assert.True(Shown(Reward, "m_BtnDouble"));
        Assert.Equal("已领取", Play.Text(rows[1], "m_TxtBtn"));
        // The first achievement's progress is polled until it reads 4/10.
        Play.Until(() => Play.Text(Rows(tasks, "m_GroupAchievement")[0], "m_TxtProgress") == "4/10");
    }

    /// <summary>
    /// The pop-coin items currently under the world UI panel.
    /// </summary>
    static WorldUI_PopCoin[] Drops => WorldUIPanel.S.GetComponentsInChildren<WorldUI_PopCoin>();

    public void TakeTheDaysDroppedCoins()
    {
        // Not a Fact; DroppedCoinsPayUntilTheDailyCount names it. Five coins are taken while
        // frames are stepped with Play.Frames(1, 1f), and then the app quits.
        Play.StartAsGuest();
        int paid = 0;
        float last = Time.time;
        for (int i = 0; i < 5; i++)
        {
            while (Drops.Length == 0)
            {
                Play.Frames(1, 1f);
            }
            // The first coin may appear at once; each later one must come 29 to 31 seconds after
            // the previous.
            Assert.InRange(Time.time - last, i == 0 ? 0 : 29, 31);
            last = Time.time;
            var coin = Drops.Single();
            string value = Play.Text(coin, "m_TxtGas").TrimStart('+');
            Play.Tap(coin, "m_BtnCoin");
            Play.Until(() => Reward != null);
            Assert.Contains(">" + value + "<", Play.Text(Reward, "m_TxtMainValue"));
            // Only the first coin is doubled, e.g. a first coin of 50 adds 100 and a later one of
            // 50 adds 50.
            paid += int.Parse(value) * (i == 0 ? 2 : 1);
            if (i == 0)
            {
                Play.Tap(Reward, "m_BtnDouble");
                Play.Until(() => Play.Text(Main, "m_TxtCoins") == "金币: " + paid);
            }
            else
            {
                CloseReward();
            }
        }
        Play.Frames(60, 1f);
        // After the fifth coin no further drop appears in 60 more frames.
        Assert.Empty(Drops);
        Assert.Equal("金币: " + paid, Play.Text(Main, "m_TxtCoins"));
        EngineHost.SendQuit();
    }

    [Fact]
    public void DroppedCoinsPayUntilTheDailyCount()
    {
        if (Fresh.Outside(nameof(TakeTheDaysDroppedCoins))) return;
        Play.Start();
        Play.Until(() => Main != null);
        // After restarting from that run, no coin drops within 60 frames.
        Play.Frames(60, 1f);
        Assert.Empty(Drops);
    }

    [Fact]
    public void RewardPanelDoublesItemsOnceThroughTheServerAndGasLocally()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        for (int i = 0; i < 4; i++)
        {
            Buy();
        }
        // Four pigs merged pairwise, 0 onto 1 and 2 onto 3, then the two results together, open a
        // reward of 300 with the item icon shown.
        Drag(0, 1);
        Drag(2, 3);
        Drag(1, 3);
        Play.Until(() => Reward != null);
        Assert.Contains(">300<", Play.Text(Reward, "m_TxtMainValue"));
        Assert.True(Play.Get<Image[]>(Reward, "m_ImgIcons")[(int)PropertyType.Item].gameObject.activeSelf);
        Assert.False(Shown(Reward, "m_TxtFormula")); // control mode
        // The double's record id is kept so the same double can be submitted again below.
        string record = Play.Get<string>(Reward, "m_DoubleId");
        Play.Tap(Reward, "m_BtnDouble");
        Play.Until(() => Play.Text(Main, "m_TxtCoins") == "金币: 1300");

        // The same double again is refused: the sign after it pays only its own 100.
        CreditServerMgr.S.MissionSubmitMultple("level_3", record);
        Play.Tap(Main, "m_BtnSign");
        Play.Tap(Play.Panel<CreditSignPanel>(CreditUI.CreditSignPanel), "m_BtnSign");
        Play.Until(() => Reward != null);
        // 1300 + 100 = 1400: the resubmitted double added nothing, and only the sign paid.
        Assert.Equal("金币: 1400", Play.Text(Main, "m_TxtCoins"));

        // Buys until the button hides, using up the gas.
        while (Shown(Main, "m_BtnBuy"))
        {
            Play.Tap(Main, "m_BtnBuy");
        }
        // The next reward comes while the sign's is hiding: it stays up.
        Play.Frames(35);
        Play.Tap(Reward, "m_BtnClose");
        // The gas reward is opened right after the previous reward is closed, and after 5 frames
        // it must be at full scale.
        Play.Tap(Main, "m_BtnGasNotEnough");
        Play.Frames(5);
        Assert.Equal(Vector3.one, Reward.transform.localScale);
        // Gas is read before the double. The gaming panel must then show that amount plus one
        // purchase price, while the coins stay at 1400.
        var gas = PlayerInfoMgr.GetGasCount() + PlayerInfoMgr.GetBuyGasPrice(1);
        Assert.Contains(">" + PlayerInfoMgr.GetBuyGasPrice(1) + "<", Play.Text(Reward, "m_TxtMainValue"));
        Play.Get<Button>(Reward, "m_BtnDouble").onClick.Invoke();
        Play.Frames(2, 0); // no time passes, so no income is added
        Assert.Equal(gas.ToString(), Play.Text(Play.Panel<GamingPanel>(UIID.GamingPanel), "m_TxtCoins"));
        Assert.Equal("金币: 1400", Play.Text(Main, "m_TxtCoins"));
    }

    // The server holds a claim of achieve_1 that the saved data does not know.
    public void ClaimedElsewhere()
    {
        // Not a Fact; AchievementsFollowTheServerRecords names it. The claim goes as query
        // parameters on a blocking GET, and Wait() rethrows if the request fails.
        Play.StartAsGuest();
        string url = System.Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") + "mission/submit?bonus=0&cost=0&multiple=1";
        new System.Net.Http.HttpClient().GetStringAsync(url + "&mission_id=achieve_1&user_id=" + DataClassHandler<CreditLocalData>.data.userId).Wait();
        EngineHost.SendQuit();
    }

    [Fact]
    public void AchievementsFollowTheServerRecords()
    {
        if (Fresh.Outside(nameof(ClaimedElsewhere))) return;
        Play.Start();
        Play.Until(() => Main != null);
        Play.Tap(Main, "m_BtnTask");
        var rows = Rows(Play.Panel<CreditTaskPanel>(CreditUI.CreditTaskPanel), "m_GroupAchievement");
        // Rows update once server records arrive, so the first is polled until it shows claimed,
        // while the second still shows unfinished.
        Play.Until(() => Play.Text(rows[0], "m_TxtBtn") == "已领取");
        Assert.Equal("未完成", Play.Text(rows[1], "m_TxtBtn"));
    }

    [Fact]
    public void PrizePopUpCoinPaysAndCloses()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        UIMgr.S.OpenTopPanel(CreditUI.CreditPopPrizePanel); // nothing in the game opens it
        var prize = Play.Panel<CreditPopPrizePanel>(CreditUI.CreditPopPrizePanel);
        // After 3 frames the image is at full scale and all coins are active. Tapping the fifth
        // coin, worth 15, closes the panel at once and pays those 15 coins.
        Play.Frames(3);
        Assert.Equal(Vector3.one, Play.Get<Image>(prize, "m_ImgShow").transform.localScale);
        var coins = Play.Get<CreditPopPrizeItemBase[]>(prize, "m_Coins");
        Assert.All(coins, c => Assert.True(c.gameObject.activeSelf));
        Assert.Equal("15", Play.Text(coins[4], "m_TxtValue"));
        Play.Tap(coins[4], "m_BtnCoin");
        Assert.Null(Play.Panel<CreditPopPrizePanel>(CreditUI.CreditPopPrizePanel));
        Play.Until(() => Play.Text(Main, "m_TxtCoins") == "金币: 15");
    }
}
