using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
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

    // The first start: a guest login, then the game runs until the new account's first replies (initial_coin,
    // withdraw info) are in, so that no late reply undoes what a test does next.
    public static void StartAsGuest()
    {
        Start();
        var login = Panel<CreditLoginPanel>(CreditUI.CreditLoginPanel);
        Get<Toggle>(login, "m_ToggleAgree").isOn = true;
        Tap(login, "m_BtnTouristLogin");
        var data = DataClassHandler<CreditLocalData>.data;
        Until(() => data.achievementData.lstRecorders[0].progress > 0 && data.withdrawData.lstItems[0].missionId != null);
    }

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(deltaTime);
        }
    }

    // Runs frames (letting the server's replies arrive) until the condition holds.
    public static void Until(Func<bool> condition, int maxFrames = 1000)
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

    public static bool Shown(object owner, string field)
    {
        return (Get<object>(owner, field) is GameObject obj ? obj : Get<Component>(owner, field).gameObject).activeSelf;
    }

    // The newest bottom toast.
    public static string Toast()
    {
        return Text(Get<List<TipsBase>>(Panel<TipsMsgPanel>(UIID.TipsMsgPanel), "m_TipsBase").Last(), "m_TxtSum");
    }

    public static DragnDropSlot Slot(int index)
    {
        return Get<DragnDropContainer>(Panel<GamingPanel>(UIID.GamingPanel), "m_Container").dictAllSlots[index];
    }

    // Drags the pig of a slot and lets it go over `to` (null: outside).
    public static void Drag(int from, GameObject to, int frames = 5)
    {
        var e = new PointerEventData();
        Slot(from).OnPointerDown(e);
        e.pointerEnter = to;
        Slot(from).OnPointerUp(e);
        Frames(frames);
    }

    // The server's records of one mission.
    public static List<object> Records(string missionId)
    {
        return Get<IEnumerable>(Fresh.Server, "m_Records").Cast<object>().Where(p => Get<string>(p, "mission_id") == missionId).ToList();
    }

    // From here on, what the game prints (ad views, pages opened, shares, events).
    public static StringWriter Log()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        return log;
    }
}
