/*
 * Checks start-up behaviour: returning after offline time, daily counters on a same-day restart,
 * the back key's quit prompt, the waiting tip, the splash and sound setting, and withdrawal gated
 * by a version list. FirstRun, SoundOffRun and OtherVersions have no Fact attribute. They are
 * named in Fresh.Outside by the Facts that continue from them with Play.Start.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net.Http;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static CreditLocalData Local => DataClassHandler<CreditLocalData>.data;
    static BigInteger Gas => DataClassHandler<PlayerInfoData>.data.Gas();

    /// <summary>
    /// Timestamps are millisecond strings, so Ago(36000) is now minus 36,000,000 ms, ten hours
    /// back.
    /// </summary>
    static string Ago(int seconds) => (long.Parse(CustomExtensions.GetTimeStamp()) - seconds * 1000L).ToString();

    // A tap without game time passing, so the income tick adds nothing meanwhile.
    static void TapNow(object owner, string button)
    {
        Play.Get<Button>(owner, button).onClick.Invoke();
        // The zero-time frame keeps the income tick from changing gas between reading it and
        // asserting.
        Play.Frames(1, 0);
    }

    static T Tip<T>() where T : TipsBase
    {
        var tips = Play.Panel<TipsMsgPanel>(UIID.TipsMsgPanel);
        // Null when the tips panel is closed or no tip of type T is in its list; SingleOrDefault
        // throws if there are two.
        return tips == null ? null : Play.Get<IList>(tips, "m_TipsBase").OfType<T>().SingleOrDefault();
    }

    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        Play.Frames(5);
    }

    // First run: a guest with one pig, the tutorial done, an ad bonus used today, last played 10 h ago.
    public void FirstRun()
    {
        // Not a Fact; ReturningStart and SameDayRestartKeepsDailyCounters name it.
        Play.StartAsGuest();
        Play.Tap(Play.Panel<MainPanel>(UIID.MainPanel), "m_BtnBuy");
        DataClassHandler<PlayerInfoData>.data.SetGuideFinish();
        Local.DoAdBonus();
        DataClassHandler<GameInfoData>.data.lastPlayTimeString = Ago(36000);
        DataClassHandler<GameInfoData>.data.SetDataDirty();
        EngineHost.SendFocus(false);
    }

    [Fact]
    public void ReturningStart()
    {
        if (Fresh.Outside(nameof(FirstRun))) return;
        Application.persistentDataPath = Fresh.DataPath;
        // The start date is set to yesterday, so this start counts as a new day and bonusCount
        // reads 0.
        PlayerPrefs.SetString("Creditest_StartDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        new HttpClient().PostAsync(Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") + "mission/submit",
            new StringContent("{\"user_id\":\"10001\",\"mission_id\":\"achieve_1\",\"bonus\":0,\"cost\":0,\"multiple\":1}")).Wait();
        Play.Start();
        Assert.Null(Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel));
        Assert.Equal(0, Local.bonusCount);
        var achieve = Local.achievementData.GetAchieveRecorder(1);
        // Records, missions (the achievement's bonus) and withdraw options come after the user info.
        Play.Until(() => achieve.completed && achieve.ptNum == 1000 && Local.withdrawData.lstItems[0].missionId == "withdraw_0.3");
        Assert.Equal("1000", Local.strPt);

        var offline = Play.Panel<OfflinePanel>(UIID.OfflinePanel);
        // Ten hours offline shows +21.6K, and closing adds exactly 21600 gas.
        Assert.Equal("+21.6K福气值", Play.Text(offline, "m_TxtReward"));
        BigInteger gas = Gas;
        TapNow(offline, "m_BtnClose");
        Assert.Equal(gas + 21600, Gas);
        Play.Frames(5);
        Assert.Null(Play.Panel<OfflinePanel>(UIID.OfflinePanel));

        // A pause event right after claiming reopens nothing. After last play is moved 1000
        // seconds back it does reopen, and confirming adds 2000.
        EngineHost.SendPause(false);
        Assert.Null(Play.Panel<OfflinePanel>(UIID.OfflinePanel));
        DataClassHandler<GameInfoData>.data.lastPlayTimeString = Ago(1000);
        EngineHost.SendPause(false);
        gas = Gas;
        TapNow(Play.Panel<OfflinePanel>(UIID.OfflinePanel), "m_BtnConfirm");
        Assert.Equal(gas + 2000, Gas);
    }

    [Fact]
    public void SameDayRestartKeepsDailyCounters()
    {
        if (Fresh.Outside(nameof(FirstRun))) return;
        Play.Start();
        // Still the day of FirstRun, so its used ad bonus is kept.
        Assert.Equal(1, Local.bonusCount);
    }

    [Fact]
    public void BackKeyOffersToQuit()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        var log = Play.Log();
        // Back toggles the quit tip. The first press opens it and close hides it; the next two
        // presses open and close it again; the fourth opens it, and only OK requests the quit.
        Back();
        TapNow(Tip<TipsBack>(), "m_BtnClose");
        Play.Frames(5);
        Assert.Null(Tip<TipsBack>());
        Back();
        Back();
        Assert.Null(Tip<TipsBack>());
        Back();
        Assert.False(EngineHost.QuitRequested);
        Play.Tap(Tip<TipsBack>(), "m_BtnOK");
        Assert.True(EngineHost.QuitRequested);
        Assert.DoesNotContain("m_TipsMsgPanel == null", log.ToString()); // pooled tips left alone
    }

    [Fact]
    public void WaitingTipShowsOnce()
    {
        if (Fresh.Outside()) return;
        Play.Start();
        // Showing twice still leaves one waiting tip, which Tip checks with SingleOrDefault.
        TipsWaitting.S.Show();
        TipsWaitting.S.Show();
        Assert.NotNull(Tip<TipsWaitting>());
        TipsWaitting.S.Close();
        Play.Frames(2);
        Assert.Null(Play.Panel<TipsMsgPanel>(UIID.TipsMsgPanel));
    }

    public void SoundOffRun()
    {
        Play.StartAsGuest();
        Play.Get<Toggle>(Play.Panel<MainPanel>(UIID.MainPanel), "m_ToggleSound").isOn = false;
        EngineHost.SendFocus(false);
    }

    [Fact]
    public void MainScreenExtras()
    {
        if (Fresh.Outside(nameof(SoundOffRun))) return;
        var log = Play.Log();
        Play.Start();
        var main = Play.Panel<MainPanel>(UIID.MainPanel);
        var splash = Play.Panel<SplashPanel>(UIID.SplashPanel);
        // The splash sits above the main panel in sibling order.
        Assert.True(splash.transform.GetSiblingIndex() > main.transform.GetSiblingIndex());
        Play.Tap(splash, "m_BtnClose");
        Assert.Contains("show view SplashMixView", log.ToString());
        Assert.Contains("hide view SplashMixView", log.ToString());
        Assert.False(Play.Get<Toggle>(main, "m_ToggleSound").isOn);
        Assert.False(TMonoSingleton<AudioMgr>.S.isMusicEnable);
        Assert.False(TMonoSingleton<AudioMgr>.S.isSoundEnable);

        Play.Tap(main, "m_BtnRule");
        Play.Tap(Play.Panel<RulePanel>(UIID.RulePanel), "m_BtnClose");
        Play.Frames(3);
        Assert.Null(Play.Panel<RulePanel>(UIID.RulePanel));
        Assert.Null(Play.Panel<SplashPanel>(UIID.SplashPanel));
        // With sound off, no click sound is logged and the music is logged as off.
        Assert.DoesNotContain("Sound: ", log.ToString());
        Assert.Contains("Music: bgm_main (off)", log.ToString());

        Play.Get<Toggle>(main, "m_ToggleSound").isOn = true;
        Assert.EndsWith("Music: bgm_main\n", log.ToString());
        Play.Tap(main, "m_BtnRule");
        Assert.Contains("Sound: sound_click", log.ToString());
    }

    public void OtherVersions()
    {
        // This version list keeps withdrawal off. It is then replaced with a space-separated list
        // under which WithdrawalOnForListedVersion waits for withdrawal to turn on.
        Fresh.Server.withdrawVersions = "1.0.0.1;2.0.0";
        Play.StartAsGuest();
        Play.Until(() => Local.withdrawData.lstItems[0].missionId != null);
        Assert.False(TSingleton<CreditRemoteConfMgr>.S.hasWithdraw);
        EngineHost.SendFocus(false);
        Fresh.Server.withdrawVersions = "0.9.0 1.0.0";
    }

    [Fact]
    public void WithdrawalOnForListedVersion()
    {
        if (Fresh.Outside(nameof(OtherVersions))) return;
        Play.Start();
        Play.Until(() => TSingleton<CreditRemoteConfMgr>.S.hasWithdraw);
    }
}
