using Ixberex;
using SydaTia.Game;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    [Fact]
    public void GuestLoginStartsTheGame()
    {
        if (Fresh.Outside()) return;
        Play.Start();
        var login = Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel);
        Assert.NotNull(login);
        Play.Tap(login, "m_BtnTouristLogin");
        Assert.Null(Play.Panel<MainPanel>(UIID.MainPanel));

        Play.Get<Toggle>(login, "m_ToggleAgree").isOn = true;
        Play.Tap(login, "m_BtnTouristLogin");
        Play.Until(() => !string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId));
        Assert.NotNull(Play.Panel<MainPanel>(UIID.MainPanel));
        Assert.Null(Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel));
    }
}

public class ReturningTests
{
    public void FirstRun()
    {
        Play.StartAsGuest();
        Play.Frames(5);
        Ixberex.DataClassHandler<CreditLocalData>.Save(true);
    }

    [Fact]
    public void SavedUserSkipsTheLogin()
    {
        if (Fresh.Outside(nameof(FirstRun))) return;
        Play.Start();
        Assert.Null(Play.Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel));
        Play.Until(() => Play.Panel<MainPanel>(UIID.MainPanel) != null);
    }
}
