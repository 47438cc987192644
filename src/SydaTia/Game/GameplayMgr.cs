/*
 * Starts up gameplay. InitGameplay prepares credits, a resource loader and a sprite handler. With
 * no stored userId it shows the login panel and defers the rest to LoginCallBack, which repeats
 * the same startup steps, so the two lists must change together. Startup initializes data,
 * effects, audio, merge and coin-drop managers, hooks pause and focus events, and checks offline
 * time. A 60-interval repeating timer then stamps the last play time, and that stamp is compared
 * with the clock at startup and on unpause.
 */
using UnityEngine;
using System;
using Ixberex;
using SydaTia.Game;

namespace SydaTia.Game
{
public class GameplayMgr : TMonoSingleton<GameplayMgr>
{
    ResLoader m_Loader;
    SpritesHandler m_SprHandler;

    public Transform trsRootEffect;
    public Transform trsRootEntity;

    private bool m_IsControl = true;
    int m_GameplayTimer;
		
    public ResLoader ResLoader
    {
        get
        {
            return m_Loader;
        }
    }

    public SpritesHandler GameSprHandler
    {
        get 
        {
            return m_SprHandler;
        }
    }

    bool m_Inited = false;

    bool m_IsPlaying = false;

    public bool isPlaying
    {
        set { m_IsPlaying = value; }
        get { return m_IsPlaying; }
    }

    public bool IsControl { get { return m_IsControl; } }

    public void InitGameplay()
    {
        Input.multiTouchEnabled = false;
        
        TMonoSingleton<CreditMgr>.S.InitInfo();
        //Init Base
        m_Loader = ResLoader.Allocate(GetType().Name);
        m_SprHandler = new SpritesHandler();

        if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
        {
            // Subscribes to the static login event; the rest of startup waits for LoginCallBack.
            CreditLoginPanel.OnLoginCallBack += LoginCallBack;
            
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditLoginPanel);
            return;
        }
        else
        {
            TMonoSingleton<CreditMgr>.S.Init();
            TSingleton<GameDataMgr>.S.Init();
            InitGamePool();
            InitAudio();
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);
            
            TSingleton<MergeMgr>.S.Init();
            TSingleton<DropCoinMgr>.S.Init();
            CheckTimeReward();
        }
        
        // The login branch returns before this line; LoginCallBack registers the back key on that path.
        TSingleton<EventSystem>.S.Register(EngineEventID.BackKeyDown,OnBackKeyDownEvent);
    }

    /// <summary>
    /// When isWxLogin is true, it copies the value stored under PlayerPrefs key wxid_temp_save_key
    /// into wechatId and marks the credit data dirty.
    /// </summary>
    public void LoginCallBack(bool isWxLogin)
    {
        TMonoSingleton<CreditMgr>.S.Init();
        TSingleton<GameDataMgr>.S.Init();
        if (isWxLogin)
        {
            DataClassHandler<CreditLocalData>.data.wechatId = PlayerPrefs.GetString("wxid_temp_save_key");
            DataClassHandler<CreditLocalData>.data.SetDataDirty();
        }
        InitGamePool();
        InitAudio();
        TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
        TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);
        
        // The logo panel was already closed before the login panel opened, so only the login panel
        // is closed here.
        TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(CreditUI.CreditLoginPanel);
        
        TSingleton<MergeMgr>.S.Init();
        TSingleton<DropCoinMgr>.S.Init();
        CheckTimeReward();
        TSingleton<EventSystem>.S.Register(EngineEventID.BackKeyDown,OnBackKeyDownEvent);
    }   
    
    private void InitAudio()
    {
        // Background music is looped at full volume. The default button click sound is set from
        // the same const table.
        var hBg = TMonoSingleton<AudioMgr>.S.PlayBg(TDConstTable.QueryString(ConstType.SOUND_MAINBGM, ""), true);
        TMonoSingleton<AudioMgr>.S.SetVolume(hBg, 1.0f);

        SoundButton.defaultClickSound = TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, "");
    }
    protected void InitGamePool()
    {
        TMonoSingleton<EffectControl>.S.InitEffectControl(m_Loader);

    }
    
    /// <summary>
    /// Stamps the play time at once, then on a repeating timer every 60 units. The timer handle is
    /// kept in m_GameplayTimer.
    /// </summary>
    public void StartTimeRecord()
    {
        OnGameTimeRecord(0);
        m_GameplayTimer = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecord, 60, -1);
    }
    
    private void OnGamePauseChange(int key, params object[] args)
    {
        // args[0] is the pause flag, so this branch runs on resume and does the offline check in
        // pause mode.
        if (!(bool)args[0])
        {
            Log.i("Game Unpause.");
            CheckTimeReward(true);
        }
    }
    private void OnGameFocusChange(int key, params object[] args)
    {
        // Saves every time focus is lost.
        if (!(bool) args[0])
        {
            TSingleton<GameDataMgr>.S.Save();
        }
    }
    
    // Quitting saves as focus loss does.
    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        TSingleton<GameDataMgr>.S.Save();
    }

    /// <summary>
    /// Game data is saved right after stamping, so the stored last play time trails the clock by at
    /// most one timer interval.
    /// </summary>
    private void OnGameTimeRecord(int count)
    {
        GameInfoDataMgr.SetLastPlayTime(CustomExtensions.GetTimeStamp());
        DataClassHandler<GameInfoData>.Save(false);
    }

    /// <summary>
    /// The stamps are Unix milliseconds, and the elapsed time is measured in seconds up to
    /// DateTime.Now. The offline panel opens only when more than 120 s have passed and the guide is
    /// finished. Example: a stamp 1,000,000 ms old gives 1000 s, and that value is passed to the
    /// panel.
    /// </summary>
    private void CheckTimeReward(bool isPauseCheck = false)
    {
        string timeString =DataClassHandler<GameInfoData>.data.lastPlayTimeString;
        if (!string.IsNullOrEmpty(timeString) && timeString != "0")
        {
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string timeStamp = CustomExtensions.GetTimeStamp();
            if (!string.IsNullOrEmpty(timeStamp))
            {
                // time first holds the current stamp and is then overwritten by TryParse of the
                // stored string. A failed parse leaves time 0, which is the epoch.
                long time = long.Parse(timeStamp);
                long.TryParse(timeString,out time);
                DateTime getTime = startTime.AddMilliseconds(time);
                int timeSec = (int) (DateTime.Now - getTime).TotalSeconds;

                if (timeSec > 120 && GuideModule.GuideIsFinish())
                {
                    if (isPauseCheck)
                        PlayOffTimeInter();
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.OfflinePanel,null, timeSec);
                }
            }
            
        }
        // On resume only the stamp is refreshed. At startup, StartTimeRecord stamps the time and
        // starts the repeating timer.
        if (isPauseCheck)
        {
            GameInfoDataMgr.SetLastPlayTime(CustomExtensions.GetTimeStamp());
        }
        else
        {
            StartTimeRecord();
        }
    }

    /// <summary>
    /// 检测是否处于联网状态
    /// </summary>
    /// <returns></returns>
    public bool CheckisOnline()
    {
        // Reflects only Unity's reachability flag, not whether any server answers.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }
    
    private void PlayOffTimeInter()
    {
    }

    /// <summary>
    /// The back tip shows only when UIMgr reports zero back panels.
    /// </summary>
    private void OnBackKeyDownEvent(int key, params object[] parms)
    {
        if (TMonoSingleton<UIMgr>.S.GetBackPanelSum() == 0)
        {
            TSingleton<TipsMgr>.S.ShowSingleTipsMsg(TipsType.Back, "");
        }
    }


}

}
