/*
 * Enums used as UI and event keys, plus the result of a panel's back-key handler.
 * PROCESS_AND_BLOCK stops UIMgr from passing the key to lower panels.
 */
namespace Ixberex
{
    public enum BackKeyCodeResult
    {
        PROCESS_AND_BLOCK,
        NOT_PROCESS
    }

    public enum EngineUI
    {
        MaskPanel
    }

    public enum EngineEventID
    {
        BackKeyDown,
        OnApplicationPauseChange,
        OnApplicationFocusChange
    }

    public enum SDKEventID
    {
        OnMixViewViewClicked
    }
}
