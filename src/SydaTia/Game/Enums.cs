/*
 * Identifiers for UI panels, events, reward kinds and tip kinds.
 */
namespace SydaTia.Game
{
    /// <summary>
    /// GameEntry loads each panel from "UI/Panels/" plus the member name, so renaming a member
    /// means renaming its prefab.
    /// </summary>
    public enum UIID
    {
        LogoPanel,
        GetPropertyPanel,
        SettingPanel,
        MyInfoPanel,
        DrawPanel,
        RulePanel,
        ShopPanel,
        TipsMsgPanel,
        OfflinePanel,
        MainPanel,
        GamingPanel,
        SplashPanel,
        GuideWordsPanel,
        GuidePropertyPanel
    }

    public enum EventID
    {
        OnGasAdd,
        OnProfitCalced,
        OnBuyBtnClick,
        OnDrawComplete,
        OnGuidePropertyComplete,
        OnItemRecycle
    }

    // The value indexes GetPropertyPanel's icons and texts.
    public enum PropertyType
    {
        Item = 0,
        Coin = 1,
        Gas = 2
    }

    // Values must run 0..Count-1 (TipsMgr.InitTipsPool).
    public enum TipsType
    {
        TxtBottom = 0,
        Waitting = 1,
        Back = 2
    }
}
