using System;
using System.Reflection;
using System.Threading;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A started game inside a fresh context, and the player's hands: frames, taps and what is on screen.
public static class Play
{
    public static void Start()
    {
        Application.persistentDataPath = Fresh.DataPath;
        new GameObject("GameEntry").AddComponent<GameEntry>();
        Frames(3);
    }

    // The first start: a guest login, then the game runs until the main screen is up.
    public static void StartAsGuest()
    {
        Start();
        var login = Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel);
        Get<Toggle>(login, "m_ToggleAgree").isOn = true;
        Tap(login, "m_BtnTouristLogin");
        Until(() => !string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId));
    }

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(deltaTime);
        }
    }

    // Runs frames (letting the server's replies arrive) until the condition holds.
    public static void Until(Func<bool> condition, int maxFrames = 300)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Thread.Sleep(5);
            EngineHost.Frame(0.02f);
        }
        Assert.True(condition(), "condition not reached");
    }

    public static T Panel<T>(IConvertible id) where T : AbstractPanel
    {
        return UIMgr.S.FindPanel(id) as T;
    }

    public static T Get<T>(object owner, string field)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                return (T)info.GetValue(owner);
            }
        }
        throw new MissingFieldException(owner.GetType().Name, field);
    }

    public static void Tap(object owner, string button)
    {
        Get<Button>(owner, button).onClick.Invoke();
        Frames(1);
    }

    public static string Text(object owner, string text)
    {
        return Get<Text>(owner, text).text;
    }
}
