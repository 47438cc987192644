/*
 * Checks the login panel from a fresh start. Both login buttons refuse with a toast until the
 * agreement toggle is on. A guest login then gets a nickname and user id and opens the main and
 * board panels. A WeChat login stores a wechatId starting with wx_ that matches the value kept in
 * PlayerPrefs.
 */
using System.Collections;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Texts of the bottom toasts now on the tips panel; empty when that panel does not exist.
    /// </summary>
    static string[] Toasts()
    {
        var tips = Play.Panel<TipsMsgPanel>(UIID.TipsMsgPanel);
        return tips == null ? new string[0] : Play.Get<IList>(tips, "m_TipsBase").OfType<TipsTxtBottom>().Select(t => Play.Text(t, "m_TxtSum")).ToArray();
    }

    [Fact]
    public void GuestLoginStartsTheGame()
    {
        if (Fresh.Outside()) return;
        Play.Start();
        var login = Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel);
        Play.Tap(login, "m_BtnTouristLogin");
        Play.Tap(login, "m_BtnLogin");
        // Both logins ask for the agreement with a toast each; toasts fade away.
        Assert.Equal(new[] { "请先阅读并同意隐私权政策和用户协议", "请先阅读并同意隐私权政策和用户协议" }, Toasts());
        Play.Frames(20);
        Assert.Empty(Toasts());
        Assert.Null(Play.Panel<MainPanel>(UIID.MainPanel));

        Play.Get<Toggle>(login, "m_ToggleAgree").isOn = true;
        Play.Tap(login, "m_BtnTouristLogin");
        Play.Until(() => !string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.nickname));
        // The first guest account on this test's fresh server and data folder gets these values.
        Assert.Equal("游客1", DataClassHandler<CreditLocalData>.data.nickname);
        Assert.Equal("10001", DataClassHandler<CreditLocalData>.data.userId);
        Assert.NotNull(Play.Panel<MainPanel>(UIID.MainPanel));
        Assert.NotNull(Play.Panel<GamingPanel>(UIID.GamingPanel));
        Assert.Null(Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel));
    }

    [Fact]
    public void WeChatLoginKeepsTheId()
    {
        if (Fresh.Outside()) return;
        Play.Start();
        var login = Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel);
        Play.Get<Toggle>(login, "m_ToggleAgree").isOn = true;
        Play.Tap(login, "m_BtnLogin");
        Play.Until(() => !string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId));
        Assert.StartsWith("wx_", DataClassHandler<CreditLocalData>.data.wechatId);
        // PlayerPrefs reads the same data folder the game was started with.
        Assert.Equal(PlayerPrefs.GetString("wxid_temp_save_key"), DataClassHandler<CreditLocalData>.data.wechatId);
        Assert.NotNull(Play.Panel<MainPanel>(UIID.MainPanel));
    }
}
