/*
 * Drives the game's points features end to end through the Play helpers: the info and settings
 * panels, invitations, withdrawal, the points area, the wheel, the jackpot, and the server queries
 * and saving. Each Fact first calls Fresh.Outside and returns early when it reports true. Most
 * Facts begin with StartAsGuest. Withdrawal instead passes the name of the un-attributed FirstRun
 * method and then calls Play.Start, so it continues from that run. Post acts as a second device
 * talking to the same server. The static panel properties look their panel up again on every read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Ixberex;
using LitJson;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Play;

public class PointsTests
{
    /// <summary>
    /// Read again on every access. Its strPt holds the coin balance as a string, so every check
    /// here compares text such as "5000", not numbers.
    /// </summary>
    static CreditLocalData Data => DataClassHandler<CreditLocalData>.data;
    /// <summary>
    /// These properties query Play.Panel on each read, so a closed panel reads as null;
    /// Assert.Null(Enter) and Until(() =&gt; Spinner == null) depend on that.
    /// </summary>
    static CreditCommonPopPanel Pop => Play.Panel<CreditCommonPopPanel>(CreditUI.CreditCommonPopPanel);
    static CreditGetInvitationPanel Enter => Play.Panel<CreditGetInvitationPanel>(CreditUI.CreditGetInvitationPanel);
    static CreditWithdrawConfirmPanel Confirm => Play.Panel<CreditWithdrawConfirmPanel>(CreditUI.CreditWithdrawConfirmPanel);
    static CreditServerConnectPanel Spinner => Play.Panel<CreditServerConnectPanel>(CreditUI.CreditServerConnectPanel);

    // A call to the points server from outside the game (another phone).
    static JsonData Post(string path, string json)
    {
        // The path is appended straight to the environment value, so that value must end in a
        // slash for paths like "user/register_guest" to form a valid address.
        var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") + path);
        request.Content = new StringContent(json);
        // A fixed X-Device-Id header tags these requests with their own device, apart from the
        // game under test.
        request.Headers.Add("X-Device-Id", "friend");
        // Fully synchronous: Send and .Result block until the reply arrives, and only the reply's
        // "data" member is returned to the caller.
        return JsonMapper.ToObject(new HttpClient().Send(request).Content.ReadAsStringAsync().Result)["data"];
    }

    static MyInfoPanel OpenMyInfo()
    {
        // The info panel is reached from the main panel's mine button and returned so callers can
        // tap more buttons on it.
        Play.Tap(Play.Panel<MainPanel>(UIID.MainPanel), "m_BtnMine");
        return Play.Panel<MyInfoPanel>(UIID.MyInfoPanel);
    }

    [Fact]
    public void MyInfoAndSettings()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        // 15000 coins show as "15000" coins and "1.50" credits, so one credit is 10000 coins.
        TMonoSingleton<CreditMgr>.S.AddCreditsToken(15000);
        var info = OpenMyInfo();
        Assert.Equal("15000", Play.Text(info, "m_TxtCoins"));
        Assert.Equal("1.50", Play.Text(info, "m_TxtCredits"));
        Assert.Equal("用户1", Play.Text(info, "m_TxtName"));
        Assert.Equal("邀请码:" + Data.inviteCode, Play.Text(info, "m_TxtInviteCode"));
        Play.Tap(info, "m_BtnCopy");
        Assert.Equal(Data.inviteCode, UniClipboard.GetText());

        // The log is captured before the taps. The pattern below can then require, in order, the
        // info view being hidden, then the three pages opened by the three buttons. It also
        // requires that no view is shown again until close.
        var log = Log();
        Play.Tap(info, "m_BtnSetting");
        var settings = Play.Panel<SettingPanel>(UIID.SettingPanel);
        Assert.Equal(Application.version, Play.Text(settings, "m_TxtVer"));
        Play.Tap(settings, "m_BtnQA");
        Play.Tap(settings, "m_BtnUA");
        Play.Tap(settings, "m_BtnPA");
        // Each (.|\n)* lets the next part match any number of log lines later.
        Assert.Matches("hide view InfoMixView(.|\n)*FAQ(.|\n)*user-agreement(.|\n)*privacy-policy", log.ToString());
        Assert.DoesNotContain("show view", log.ToString());
        Play.Tap(settings, "m_BtnClose");
        Assert.Contains("show view InfoMixView", log.ToString());
        Assert.Null(Play.Panel<SettingPanel>(UIID.SettingPanel));
    }

    [Fact]
    public void Invitations()
    {
        if (Fresh.Outside()) return;
        // The friend registers on the server before the game starts, which yields a real
        // invitation code to enter below.
        JsonData friend = Post("user/register_guest", "{}");
        Play.StartAsGuest();
        var info = OpenMyInfo();
        Play.Tap(info, "m_BtnGetInvite");
        // Confirming with an empty field just closes the entry panel.
        Play.Tap(Enter, "m_BtnConfirm");
        Assert.Null(Enter);

        Play.Tap(info, "m_BtnGetInvite");
        // An unknown code brings up a warning pop-up. The entry panel stays open behind it and the
        // balance stays "0".
        Play.Get<InputField>(Enter, "m_InputCode").text = "999999";
        Play.Tap(Enter, "m_BtnConfirm");
        Play.Until(() => Pop != null);
        Assert.Equal("邀请码不存在", Play.Text(Pop, "m_TxtWarning"));
        Assert.NotNull(Enter);
        Play.Tap(Pop, "m_BtnBack");
        Assert.Equal("0", Data.strPt);

        Play.Get<InputField>(Enter, "m_InputCode").text = (string)friend["invitation_code"];
        Play.Tap(Enter, "m_BtnConfirm");
        // A valid friend code closes the entry panel and pays 1000 coins, shown both in the data
        // and on the info panel.
        Play.Until(() => Enter == null);
        Assert.Equal("1000", Data.strPt);
        Assert.Equal("1000", Play.Text(info, "m_TxtCoins"));

        // The friend now binds to the player's own code. The share panel's status is polled
        // because the count of one invitee arrives from the server, with a reward of 2000.
        Post("invitation/bind", $"{{\"user_id\":\"{friend["id"]}\",\"code\":\"{Data.inviteCode}\"}}");
        Play.Tap(info, "m_BtnShare");
        var own = Play.Panel<CreditInvitationPanel>(CreditUI.CreditInvitationPanel);
        Assert.EndsWith(Data.inviteCode, Play.Text(own, "m_TxtCode"));
        Play.Until(() => Play.Text(own, "m_TxtStatus") == "已邀请人数 : 1人");
        Assert.Equal("获得奖励 : 2000", Play.Text(own, "m_TxtReward"));
    }

    /// <summary>
    /// Not a Fact; Withdrawal names it in Fresh.Outside. It submits a 5000-coin wheel mission for
    /// this guest through Post and saves local data. That 5000 is the balance Withdrawal waits for.
    /// </summary>
    public void FirstRun()
    {
        Play.StartAsGuest();
        Post("mission/submit", $"{{\"user_id\":\"{Data.userId}\",\"mission_id\":\"wheel\",\"bonus\":5000,\"cost\":0,\"multiple\":1}}");
        DataClassHandler<CreditLocalData>.Save(true);
    }

    static CreditWithdrawPanel OpenWithdraw()
    {
        Play.Tap(OpenMyInfo(), "m_BtnWithdraw");
        return Play.Panel<CreditWithdrawPanel>(CreditUI.CreditWithdrawPanel);
    }

    static void Choose(CreditWithdrawPanel panel, int row)
    {
        // The row's button is invoked directly, and one frame passes so the confirm panel or toast
        // it causes is in place before the caller checks.
        Play.Get<List<GameObject>>(panel, "m_ObjItems")[row].GetComponent<Button>().onClick.Invoke();
        Play.Frames(1);
    }

    [Fact]
    public void Withdrawal()
    {
        if (Fresh.Outside(nameof(FirstRun))) return;
        Play.Start();
        // Waits for both the server balance and the withdraw options, whose first missionId stays
        // null until they arrive.
        Play.Until(() => Data.strPt == "5000" && Data.withdrawData.lstItems[0].missionId != null);
        var panel = OpenWithdraw();
        var rows = Play.Get<List<GameObject>>(panel, "m_ObjItems");
        Assert.Equal(new[] { "0.3元  需3000金币", "1元  需10000金币", "5元  需50000金币", "20元  需200000金币" },
            rows.Select(p => p.GetComponentInChildren<Text>().text));
        // Row 1 costs 10000 coins against 5000 held, so no confirm panel opens and a toast states
        // the amount needed.
        Choose(panel, 1);
        Assert.Null(Confirm);
        Assert.Equal("金币不足,需要10000金币", Toast());

        // Row 0 costs 3000, leaving 5000 - 3000 = 2000. The last assert reads that value from the
        // panel after the request completes.
        Choose(panel, 0);
        Play.Get<InputField>(Confirm, "m_InputName").text = "张三";
        Play.Get<InputField>(Confirm, "m_InputID").text = "110101199001011234";
        Play.Get<InputField>(Confirm, "m_InputComment").text = "谢谢";
        Play.Get<Button>(Confirm, "m_BtnWithdraw").onClick.Invoke();
        // The connect spinner is up as soon as the request is sent and must close before the
        // success toast is checked.
        Assert.NotNull(Spinner);
        Play.Until(() => Spinner == null);
        Assert.Equal("提现申请成功", Toast());
        Assert.Equal("2000", Play.Text(panel, "m_TxtPts"));
    }

    [Fact]
    public void WithdrawalRefusedWhenCoinsAreShort()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        // The 5000 coins are added only on the game's side. The test expects a not-enough-coins
        // line in the log, the spinner staying up, a timeout toast, and the local balance
        // unchanged.
        TMonoSingleton<CreditMgr>.S.AddCreditsToken(5000);
        var panel = OpenWithdraw();
        Choose(panel, 0);
        var log = Log();
        float start = Time.realtimeSinceStartup;
        Play.Tap(Confirm, "m_BtnWithdraw");
        Play.Until(() => log.ToString().Contains("金币不足"));
        // At most 120 more frames are stepped. The wall-clock time since the tap must then fall
        // between 10 and 10.2 seconds.
        for (int i = 0; i < 120 && Spinner != null; i++)
        {
            Play.Frames(1);
        }
        Assert.InRange(Time.realtimeSinceStartup - start, 10f, 10.2f);
        Assert.Equal("提现请求超时,请稍后再试", Toast());
        Assert.Equal("5000", Data.strPt);
    }

    static CreditMainPanel OpenPointsArea()
    {
        Play.Tap(Play.Panel<CreditTopEntryPanel>(CreditUI.CreditTopEntryPanel), "m_BtnEnter");
        return Play.Panel<CreditMainPanel>(CreditUI.CreditMainPanel);
    }

    [Fact]
    public void PointsArea()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        var main = OpenPointsArea();
        Assert.Equal("用户1", Play.Text(main, "m_TxtName"));
        // Each ad pays 200 coins, so after limit taps the balance is 200 × limit, e.g. a limit of
        // 5 gives "1000".
        int limit = TDCreditConstTable.GetKeyInt("DAILY_BONUS_AD_LIMIT");
        for (int i = 1; i <= limit; i++)
        {
            Play.Tap(main, "m_BtnMoreAd");
            Play.Until(() => Play.Text(main, "m_TxtTokens") == (200 * i).ToString());
        }
        // One tap past the limit pays nothing and shows the used-up toast instead.
        Play.Tap(main, "m_BtnMoreAd");
        Play.Frames(5);
        Assert.Equal("今日次数已用完,明天再来吧", Toast());
        Assert.Equal((200 * limit).ToString(), Data.strPt);

        var log = Log();
        Play.Tap(main, "m_BtnShare");
        Assert.Contains("[Share] 一起来养猪 - 快来和我一起合成小猪赚金币 https://ad.toutiao.com/advertiser_package/dl/YOUR_PACKAGE_ID", log.ToString());
        Assert.True(Data.isShared);

        Play.Tap(main, "m_BtnAchieve");
        var achieve = Play.Panel<CreditAchievementPanel>(CreditUI.CreditAchievementPanel);
        var rows = Play.Get<ScrollRect>(achieve, "m_Scroll").content.GetComponentsInChildren<CreditAchieveItemBase>();
        Assert.Equal(new[] { "累计领取奖励10次", "累计领取奖励30次", "累计领取奖励60次" }, rows.Select(p => Play.Text(p, "m_TxtTitle")));
        // The first achievement's progress reads limit + 1 out of 10, one more than the ad rewards
        // taken.
        Assert.Equal($"{limit + 1}/10", Play.Text(rows[0], "m_TxtProgress"));
    }

    [Fact]
    public void WheelSpendsChancesAndPaysThroughTheServer()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        Play.Tap(OpenPointsArea(), "m_BtnWheel");
        var wheel = Play.Panel<CreditWheelPanel>(CreditUI.CreditWheelPanel);
        // The wheel starts with 10 chances, and each tap lowers the shown count at once, before
        // the spin ends.
        Assert.Equal("10", Play.Text(wheel, "m_TxtWheelCount"));
        var amounts = TDCreditWheelTable.dataList.Select(p => p.amount).ToList();
        for (int i = 1; i <= 10; i++)
        {
            Play.Tap(wheel, "m_BtnWheel");
            Assert.Equal((10 - i).ToString(), Play.Text(wheel, "m_TxtWheelCount"));
            Play.Frames(46);
            // After i spins the server must hold i wheel records whose coin_delta sum equals the
            // local balance, so both totals agree after every spin.
            Play.Until(() => Records("wheel").Count == i && Records("wheel").Sum(p => Play.Get<long>(p, "coin_delta")).ToString() == Data.strPt);
        }
        // Each payout must be one of the amounts in the wheel table.
        Assert.All(Records("wheel"), p => Assert.Contains((int)Play.Get<long>(p, "coin_delta"), amounts));

        // With no chances left a tap starts no spin and the count stays "0".
        Play.Tap(wheel, "m_BtnWheel");
        Assert.False(Play.Get<bool>(wheel, "m_IsWheeling"));
        Assert.Equal("0", Play.Text(wheel, "m_TxtWheelCount"));
    }

    [Fact]
    public void Jackpot()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        var main = OpenPointsArea();
        Play.Tap(main, "m_BtnJackpot");
        var jackpot = Play.Panel<CreditJackpotPanel>(CreditUI.CreditJackpotPanel);
        // At least one attender, since the pattern rejects a leading zero.
        Assert.Matches("参与人数:[1-9][0-9]*", Play.Text(jackpot, "m_TxtAttenders"));
        Assert.True(Play.Get<Button>(jackpot, "m_BtnAttend").gameObject.activeSelf);
        Play.Tap(jackpot, "m_BtnAttend");
        Play.Until(() => Pop != null);
        Assert.Equal("报名成功,明天来瓜分奖池吧", Play.Text(Pop, "m_TxtWarning"));
        Assert.False(Play.Get<Button>(jackpot, "m_BtnAttend").gameObject.activeSelf);
        Assert.True(Play.Get<GameObject>(jackpot, "m_ObjAttended").activeSelf);
        Play.Tap(Pop, "m_BtnBack");

        Play.Tap(jackpot, "m_BtnRule");
        var rule = Play.Panel<CreditJackpotRulePanel>(CreditUI.CreditJackpotRulePanel);
        Assert.Equal(3, Play.Text(rule, "m_TxtRule").Split('\n').Length);
        Play.Tap(rule, "m_BtnBack");
        Play.Tap(jackpot, "m_BtnBack");

        // Lowering attendDay makes the sign-up look a day older, so reopening the jackpot shows
        // the result pop-up instead of the sign-up.
        Data.taskData.attendDay--; // the next day
        Play.Tap(main, "m_BtnJackpot");
        var pop = Play.Panel<CreditJackpotPopPanel>(CreditUI.CreditJackpotPopPanel);
        // The share is the pool divided by the attenders with integer division, e.g. 10000 / 3 =
        // 3333. That same value becomes the whole balance after closing.
        int share = int.Parse(Play.Text(pop, "m_TxtPt")) / int.Parse(Play.Text(pop, "m_TxtMan"));
        Assert.Equal(share.ToString(), Play.Text(pop, "m_TxtReward"));
        Play.Tap(pop, "m_BtnBack");
        Play.Until(() => Data.strPt == share.ToString());
        Assert.Null(Play.Panel<CreditJackpotPopPanel>(CreditUI.CreditJackpotPopPanel));
    }

    [Fact]
    public void ServerQueriesAndSavingOnFocusLossAndQuit()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        string file = Path.Combine(Fresh.DataPath, "CreditLocalData.json");
        // A missing file reads as an empty string, so the first check passes before anything is
        // saved.
        Func<string> saved = () => File.Exists(file) ? File.ReadAllText(file) : "";
        TMonoSingleton<CreditMgr>.S.AddCreditsToken(700);
        // Adding coins alone writes nothing. Losing focus saves 700, and quitting saves again, so
        // 700 + 1 = 701 is found.
        Assert.DoesNotContain("\"strPt\":\"700\"", saved());
        EngineHost.SendFocus(false);
        Assert.Contains("\"strPt\":\"700\"", saved());
        TMonoSingleton<CreditMgr>.S.AddCreditsToken(1);
        EngineHost.SendQuit();
        Assert.Contains("\"strPt\":\"701\"", saved());

        var server = TSingleton<CreditServerMgr>.S;
        object count = null;
        string record = null;
        // The completion count comes back as an event argument rather than through a callback, so
        // the handler is registered before the query is sent.
        TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionCompletionQueried, (key, args) => count = args[0]);
        server.QueryCompletionRecordCount("initial_coin");
        server.QueryMissionCompletion(data => record = data.data.records[0].mission_id, "initial_coin");
        server.GetServerTime();
        server.BindUserWechat("wxapp", "wx_openid_7");
        // All four requests run together, and the wait ends only once each has answered.
        Play.Until(() => count != null && record != null && Data.wechatId == "wx_openid_7" && Play.Get<string>(server, "m_ServerTimestamp") != null);
        Assert.Equal(1, count);
        Assert.Equal("initial_coin", record);
        // The server time is in Unix milliseconds and must fall within the last minute.
        Assert.InRange(long.Parse(Play.Get<string>(server, "m_ServerTimestamp")), DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeMilliseconds(), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }
}
