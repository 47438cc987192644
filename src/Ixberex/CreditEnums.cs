/*
 * Enumerations for credit events, panels, task kinds and remote config kinds.
 */
namespace Ixberex
{
    /// <summary>
    /// Values are implicit and count from zero in declaration order, and event handlers receive
    /// them as an int key, so inserting a member shifts every later value.
    /// </summary>
    public enum CreditEventID
    {
        OnCreditTaskRewardGet,
        OnCreditUserInfoFetched,
        OnCreditTaskTrigger,
        OnCreditPtUpdate,
        OnCreditMissionInfoFetched,
        OnCreditMissionVerified,
        OnCreditMissionDoubled,
        OnCreditMissionCompletionQueried,
        OnCreditWithdrawProgressed,
        OnCreditWithdrawInfoFetched,
        OnCreditInviteAward,
        OnCreditInviteInfoFetched,
        OnCreditDoSign,
        OnCreditSettingBack,
        OnCreditAchievementChecked,
        OnCreditTaskChecked,
        OnCreditTaskRedPoint,
        OnCreditGetPropClosed,
        OnCreditSignChecked,
        OnCreditRemoteConfFetched
    }

    /// <summary>
    /// Panel identifiers handed to UIMgr, as CreditWithdrawPanel does with
    /// CreditWithdrawConfirmPanel.
    /// </summary>
    public enum CreditUI
    {
        CreditTopEntryPanel,
        CreditMainPanel,
        CreditServerConnectPanel,
        CreditInvitationPanel,
        CreditGetInvitationPanel,
        CreditPopPrizePanel,
        CreditCommonPopPanel,
        CreditPopRecordPanel,
        CreditWithdrawPanel,
        CreditTaskPanel,
        CreditSignPanel,
        CreditWheelPanel,
        CreditJackpotPanel,
        CreditJackpotRulePanel,
        CreditJackpotPopPanel,
        CreditAchievementPanel,
        CreditLoginPanel,
        CreditWithdrawConfirmPanel
    }

    // Task kinds; the daily task table's handler column holds these names.
    public enum CreditTaskType
    {
        /// <summary>
        /// None comes last with value 3, and it is what a recorder without its own task kind
        /// reports from GetTaskType.
        /// </summary>
        CheckSign,
        Merge,
        Buy,
        None
    }

    public enum CreditRemoteConfType
    {
        Withdraw
    }
}
