/*
 * Plays the pig board through the game's own UI, using Play to run frames, press buttons, drag
 * pigs and read texts, fields and the points server's records. PlayBoard and PlayGuide carry no
 * [Fact]. Fresh.Outside runs each in its own fresh context before the [Fact] that names it. What
 * they leave behind, the shared data folder and server plus a snapshot kept on the AppDomain, is
 * then checked after a plain Play.Start. The other facts start alone and cover the shop, the egg
 * draw, pooled effects, the camera, tweens, entities, dot events and the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Play;

public class BoardTests
{
    static PlayerInfoData Data => DataClassHandler<PlayerInfoData>.data;
    static MainPanel Main => Play.Panel<MainPanel>(UIID.MainPanel);
    static GamingPanel Board => Play.Panel<GamingPanel>(UIID.GamingPanel);
    /// <summary>
    /// Levels of slots 0 to 11 joined with commas, with an empty item where a slot shows no level;
    /// "1,1,,,,,,,,,," means level-1 pigs in slots 0 and 1 only.
    /// </summary>
    static string Levels => string.Join(",", Enumerable.Range(0, 12).Select(i => Play.Text(Slot(i), "m_TxtLvl")));
    static string Gas => PlayerInfoMgr.GetGasCount().ToString();
    /// <summary>
    /// Presses buy without running a frame, unlike Play.Tap, so several buys can land in one frame.
    /// </summary>
    static void Buy() => Play.Get<Button>(Main, "m_BtnBuy").onClick.Invoke();

    /// <summary>
    /// Runs only through BoardBuysMergesAndIsKept, in its own fresh context, and leaves its data
    /// and a snapshot for that fact.
    /// </summary>
    public void PlayBoard()
    {
        Play.StartAsGuest();
        for (int i = 0; i < 5; i++)
        {
            Buy();
        }
        Assert.Equal("1,1,1,1,1,,,,,,,", Levels);
        Assert.Equal("180", Gas);
        Assert.Equal("消耗305福气值", Play.Text(Main, "m_TxtBuyCost"));
        // Gas 180 is below the next cost of 305, so the buy button is hidden and the not-enough
        // button opens a panel naming 305.
        Assert.False(Shown(Main, "m_BtnBuy"));
        Play.Tap(Main, "m_BtnGasNotEnough");
        Assert.Contains("305", Play.Text(Play.Panel<GetPropertyPanel>(UIID.GetPropertyPanel), "m_TxtMainValue"));

        // Onto an empty slot the pig just moves.
        Drag(4, Slot(7).gameObject);
        Assert.Equal("1,1,1,1,,,,1,,,,", Levels);
        // With no frames run, the merge into slot 1 is still under way when the next drag arrives,
        // and that drag is refused.
        Drag(0, Slot(1).gameObject, 0);
        Drag(2, Slot(1).gameObject); // onto the merge still running: back
        Assert.Equal(2, (int)Data.maxLevel);
        Assert.Equal(",2,1,1,,,,1,,,,", Levels);
        // Pigs of different levels swap: level 2 goes to slot 2 and level 1 to slot 1.
        Drag(1, Slot(2).gameObject);
        Assert.Equal(",1,2,1,,,,1,,,,", Levels);
        string gas = Gas;
        // Recycling the level-2 pig adds 150 gas at once; its toast only appears a frame later.
        Drag(2, Play.Get<Button>(Board, "m_BtnRecycle").gameObject, 0);
        Assert.Equal(int.Parse(gas) + 150 + "", Gas);
        Play.Frames(1);
        Assert.Equal("回收了150福气", Toast());
        // Released outside, then over its own slot: slot 3 keeps its pig, which ends at local
        // position zero.
        Drag(3, null);
        Drag(3, Slot(3).gameObject);
        Assert.Equal(Vector3.zero, Slot(3).item.transform.localPosition);
        // The 150 from recycling pays the 305 cost; the new pig takes slot 0, the lower of the
        // empty slots 0 and 2.
        Buy();
        Assert.Equal("1,1,,1,,,,1,,,,", Levels);

        gas = Gas;
        // Waits for the next rise in gas. With four level-1 pigs on the board the rise is 8 in one
        // step, the same as the shown speed, while single world pops read +2.
        Play.Until(() => Gas != gas);
        Assert.Equal(int.Parse(gas) + 8 + "", Gas);
        Assert.Equal("8/秒", Play.Text(Board, "m_TxtSpeed"));
        Play.Until(() => WorldUIPanel.S.GetComponentsInChildren<WorldUI_PopGas>().Any(p => Play.Text(p, "m_TxtGas") == "+2"));

        // Up to 300 rounds: buy while the button shows, otherwise run one 20-second frame to earn
        // gas, until no slot is empty and the button shows again.
        for (int i = 0; i < 300 && (Levels.Split(',').Contains("") || !Shown(Main, "m_BtnBuy")); i++)
        {
            if (Shown(Main, "m_BtnBuy")) Buy(); else Play.Frames(1, 20f);
        }
        gas = Gas;
        // With every slot full, the buy only shows a toast and costs nothing.
        Buy();
        Play.Frames(1);
        Assert.Equal("栏位已满,请合成或回收猪猪", Toast());
        Assert.Equal(gas, Gas);
        Drag(0, Slot(1).gameObject); // just before quitting
        EngineHost.SendQuit();
        // AppDomain data outlives the unloaded context, so the fact can compare the reloaded
        // board, gas and cost with it.
        AppDomain.CurrentDomain.SetData("board", Levels + Gas + Play.Text(Main, "m_TxtBuyCost"));
    }

    [Fact]
    public void BoardBuysMergesAndIsKept()
    {
        // Outside a fresh context this runs PlayBoard, then this method, each freshly, and returns
        // here.
        if (Fresh.Outside(nameof(PlayBoard))) return;
        Play.Start();
        // A plain Start without logging in must show the board, gas and next cost that PlayBoard
        // saw before quitting.
        Assert.Equal(AppDomain.CurrentDomain.GetData("board"), Levels + Gas + Play.Text(Main, "m_TxtBuyCost"));
        Assert.Equal(2, (int)Data.maxLevel);
    }

    /// <summary>
    /// Runs only through GuideRunsOnceAndIsKept. The guide text appears after the second buy, goes
    /// once the two pigs merge, and is followed by the reward panel.
    /// </summary>
    public void PlayGuide()
    {
        Play.StartAsGuest();
        Buy();
        Assert.Null(Play.Panel<GuideWordsPanel>(UIID.GuideWordsPanel));
        Buy();
        Play.Frames(1);
        Assert.Equal("把一只小猪拖到另一只相同的小猪上,合成更高级的小猪", Play.Text(Play.Panel<GuideWordsPanel>(UIID.GuideWordsPanel), "m_TxtGuide"));
        Drag(0, Slot(1).gameObject);
        Assert.Null(Play.Panel<GuideWordsPanel>(UIID.GuideWordsPanel));
        Play.Until(() => Play.Panel<GuidePropertyPanel>(UIID.GuidePropertyPanel) != null);
        var reward = Play.Panel<GuidePropertyPanel>(UIID.GuidePropertyPanel);
        Assert.Equal("获得500金币!", Play.Text(reward, "m_TxtMainValue"));
        Buy();
        Play.Frames(1);
        Assert.Null(Play.Panel<GuideWordsPanel>(UIID.GuideWordsPanel));
        EngineHost.SendFocus(false); // leaves with the reward up
    }

    [Fact]
    public void GuideRunsOnceAndIsKept()
    {
        if (Fresh.Outside(nameof(PlayGuide))) return;
        Play.Start();
        Assert.True(Data.isGuideFinish);
        Buy();
        Buy();
        Play.Frames(1);
        // Slot 1 holds PlayGuide's merged pig and slot 0 its last buy; these two buys fill slots 2
        // and 3, and no guide text returns.
        Assert.Equal("1,2,1,1,,,,,,,,", Levels);
        Assert.Null(Play.Panel<GuideWordsPanel>(UIID.GuideWordsPanel));
        Play.Frames(20);
        // Exactly one guide_reward record is on the shared server, though the game has started
        // twice.
        Assert.Single(Records("guide_reward"));
    }

    [Fact]
    public void ShopSellsUpToTheUnlockLevelAtRisingPrices()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        Play.Tap(Main, "m_BtnShop");
        var list = Play.Get<USimpleListView>(Play.Panel<ShopPanel>(UIID.ShopPanel), "m_LstView");
        var rows = Play.Get<List<Transform>>(list, "m_Cells").Select(c => c.GetComponent<ShopItemBase>()).ToList();
        // Twelve rows, lv.1 to lv.12. Only the first is on sale, and tapping the locked second row
        // buys nothing.
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "lv." + i), rows.Select(r => Play.Text(r, "m_TxtLvl")));
        Assert.Equal("100", Play.Text(rows[0], "m_TxtBuy"));
        Assert.Equal("未解锁", Play.Text(rows[1], "m_TxtBuy"));
        Play.Tap(rows[1], "m_BtnBuy");
        Play.Tap(rows[0], "m_BtnBuy");
        Play.Tap(rows[0], "m_BtnBuy");
        // The prices fit a rise of a quarter per purchase: 100 × 1.25 × 1.25 = 156.25, shown as
        // 156, and below 300 becomes 375.
        Assert.Equal("156", Play.Text(rows[0], "m_TxtBuy"));
        Assert.Equal("1,1,,,,,,,,,,", Levels);
        // With the max level at 5, the level-2 row opens but level 3 stays locked.
        Data.SetMaxLevel(5);
        Play.Frames(11);
        Assert.Equal("300", Play.Text(rows[1], "m_TxtBuy"));
        Assert.Equal("未解锁", Play.Text(rows[2], "m_TxtBuy"));
        Play.Tap(rows[1], "m_BtnBuy");
        Assert.Equal("375", Play.Text(rows[1], "m_TxtBuy"));
        // The level-2 purchase lands in slot 2 as a level-2 pig.
        Assert.Equal("1,1,2,,,,,,,,,", Levels);
    }

    [Fact]
    public void DrawsFreeThenAfterAdsUntilNoneLeft()
    {
        if (Fresh.Outside()) return;
        Play.StartAsGuest();
        Play.Tap(Main, "m_BtnDraw");
        var draw = Play.Panel<DrawPanel>(UIID.DrawPanel);
        Assert.Equal("剩余10次", Play.Text(draw, "m_TxtLeft"));
        // Eleven presses for ten draws. With left = 10, m_Drawing is set, the egg shows, the
        // counter then reads 9 and the server holds one egg record. With left = 0 nothing changes:
        // 0 left, no egg, 10 records. m_Drawing is only set while left is above 6.
        for (int left = 10; left >= 0; left--)
        {
            Play.Get<Button>(draw, "m_BtnDraw").onClick.Invoke();
            Assert.Equal(left > 6, Play.Get<bool>(draw, "m_Drawing"));
            Play.Frames(7);
            Assert.Equal(left > 0, Play.Get<Image>(draw, "m_ImgEgg").gameObject.activeSelf);
            Play.Frames(5);
            Assert.Equal($"剩余{Math.Max(left - 1, 0)}次", Play.Text(draw, "m_TxtLeft"));
            // Coins shown on the main panel must equal the sum of all egg records so far.
            Play.Until(() => Eggs().Count == 10 - Math.Max(left - 1, 0) && Play.Text(Main, "m_TxtCoins") == "金币: " + Eggs().Sum());
        }
        Assert.All(Eggs(), e => Assert.Contains(e, new long[] { 10, 20, 50, 100 }));
    }

    /// <summary>
    /// Coin change of each egg record on the server.
    /// </summary>
    static List<long> Eggs() => Records("egg").Select(r => Get<long>(r, "coin_delta")).ToList();

    /// <summary>
    /// Records the order of calls: t for each Tick, d for OnDestory.
    /// </summary>
    class Probe : BaseComponent
    {
        public string log = "";
        public override void Tick(float deltaTime) => log += "t";
        public override void OnDestory() => log += "d";
    }

    [Fact]
    public void EffectsCameraTweensEntitiesAndDotsWork()
    {
        if (Fresh.Outside()) return;
        Play.Start();
        var boom = new GameObject("p_boom");
        boom.AddComponent<ParticleSystem>();
        GameObjectPoolMgr.S.AddPool("p_boom", boom, 5, 1);
        bool over = false;
        // Plays the pooled effect at the given point. After 11 frames the callback has run and the
        // object is inactive and back in the pool, so the next Allocate returns it.
        var fx = EffectControl.S.PlayBingoEffect(new Vector3(1, 2, 0), "p_boom", () => over = true);
        Assert.Equal(new Vector3(1, 2, 0), fx.transform.position);
        Play.Frames(11);
        Assert.True(over && !fx.gameObject.activeSelf);
        Assert.Same(fx.gameObject, GameObjectPoolMgr.S.Allocate("p_boom"));

        var auto = new GameObject("auto");
        auto.SetActive(false);
        auto.AddComponent<AutoRecycleGameObject>();
        GameObjectPoolMgr.S.AddPool("auto", auto, 5, 0);
        var a = GameObjectPoolMgr.S.Allocate("auto");
        // Still active at 0.8 seconds, off by 1.1.
        Play.Frames(8);
        Assert.True(a.activeSelf);
        Play.Frames(3);
        Assert.False(a.activeSelf);

        var cam = GameCamMgr.S;
        var target = new GameObject("target").transform;
        target.position = new Vector3(3, 9, 4);
        cam.SetTargeter(target);
        cam.SetFollowState(true);
        Play.Frames(1);
        // One frame after following starts, a target at (3, 9, 4) puts the camera at (3, 0.5, 2).
        Assert.Equal(new Vector3(3, 0.5f, 2), cam.camPosition);
        cam.CheckDeviceAspect();
        // Uses the stub's fixed 1080 by 1920 screen: 1.7778 / 0.23834077 gives about 7.459.
        Assert.Equal(1920f / 1080f / 0.23834077f, cam.gameplayCamera.orthographicSize, 3);
        cam.SmoothCam(2f);
        // After SmoothCam(2f), four frames of 0.1 s bring the size to 10.
        Play.Frames(4);
        Assert.Equal(10f, cam.gameplayCamera.orthographicSize);
        var lens = cam.gameplayCamera.transform;
        // The shake moves the lens's local position, and stopping it brings the lens back to rest
        // within 3 frames.
        cam.StartShakeCam(1f, 5f, 0.1f);
        Play.Frames(3);
        Assert.True(lens.localPosition.magnitude > 0.001f);
        cam.StopShakeCam(0.1f);
        Play.Frames(3);
        Assert.True(lens.localPosition.magnitude < 0.0001f);

        var pig = new GameObject("pig").transform;
        Anim.PlayShakeEffect(pig, 0.1f);
        // A 0.02-second frame catches the shake midway with the scale above 1.02; two more frames
        // end it at exactly one.
        Play.Frames(1, 0.02f);
        Assert.True(pig.localScale.x > 1.02f);
        Play.Frames(2);
        Assert.Equal(Vector3.one, pig.localScale);
        Anim.PlayMoveY(pig, 50, 0.2f);
        Play.Frames(3);
        // The 0.2-second move has reached 50 within 0.3 seconds.
        Assert.Equal(50f, pig.localPosition.y);

        var (e1, e2, probe) = (new EntityBase(), new EntityBase(), new Probe());
        e1.AddComponent(probe);
        EntityMgr.S.RegisterEntity(e1);
        EntityMgr.S.RegisterEntity(e2);
        EntityMgr.S.Tick(0.1f);
        EntityMgr.S.UnRegisterEntity(e1);
        EntityMgr.S.Tick(0.1f);
        // IDs follow registration order from 0. The probe was ticked once, then destroyed on
        // unregistering, and was not ticked by the second Tick.
        Assert.Equal((0, 1, "td"), (e1.EntityID, e2.EntityID, probe.log));

        var log = Play.Log();
        DotMgr.S.CustEvent("merge", "lv2");
        // Play.Log catches console output from here on; the dot event is printed as name, colon,
        // value.
        Assert.Contains("merge: lv2", log.ToString());
    }

    [Fact]
    public void TimerTicksRepeatsAndCancels()
    {
        if (Fresh.Outside()) return;
        var counts = new List<int>();
        int forever = 0;
        int[] ids = {
            Timer.S.Post2Scale(c => counts.Add(c), 0.5f, 3),
            Timer.S.Post2Scale(c => forever = c, 1f, -1),
            Timer.S.Post2Scale(c => counts.Add(-c), 0.3f),
            Timer.S.Post2Scale(c => counts.Add(100), 0.2f) };
        // Each posting gets its own id. The fourth is cancelled before it fires, so 100 never
        // appears.
        Assert.Equal(4, ids.Distinct().Count());
        Timer.S.Cancel(ids[3]);
        Play.Frames(35);
        // After 3.5 s, the once-only 0.3 s timer has given -1 first, and the 0.5 s timer has given
        // 1, 2, 3 and stopped. The endless 1 s timer has reached 3.
        Assert.Equal(new[] { -1, 1, 2, 3 }, counts);
        Assert.Equal(3, forever);
        Play.Frames(1, 5f);
        // One 5-second frame carries the endless timer to 8.5 s, and the count it passes reaches
        // 8.
        Assert.Equal(8, forever);
        Timer.S.Cancel(ids[1]);
        Play.Frames(20);
        // Once cancelled, it passes nothing more.
        Assert.Equal(8, forever);
    }
}
