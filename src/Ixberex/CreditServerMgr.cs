using System;
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.Networking;

using SydaTia.Game;
using Proyecto26;
using RSG;
using LitJson;

namespace Ixberex
{
    /// <summary>
    /// Sends credit requests for the locally stored user id and handles the replies. Most request
    /// methods return without sending anything when no user id is stored; RegisterGuest and
    /// GetServerTime are the exceptions. Each reply handler checks that the code is 0, then updates
    /// CreditLocalData and/or broadcasts a CreditEventID event that CreditMgr and CreditTaskMgr
    /// listen for. Init must run before any request because it creates the HTTP handler. Replies
    /// that carry current_coin overwrite the local coin count rather than adding to it.
    /// </summary>
    public class CreditServerMgr : TSingleton<CreditServerMgr>
    {
        /// <summary>
        /// Empty until Init reads the device id.
        /// </summary>
        private string m_UUID = "";
        /// <summary>
        /// Filled only by the GetServerTime callback and kept as the raw string received.
        /// </summary>
        private string m_ServerTimestamp;
        private CreditHttpHandler m_HttpHandler;

        public string uuId
        {
            get
            {
                return m_UUID;
            }
        }


        public void Init()
        {
            m_UUID = DeviceID.Get();
            Log.i(">>>>>>" + m_UUID);

            m_HttpHandler = new CreditHttpHandler();
        }

        /// <summary>
        /// Code 0 means success. Any other code is logged with the URL-decoded message, so
        /// "bad%20id" is logged as "bad id".
        /// </summary>
        bool IsResponeseCodeOk(int code, string msg)
        {
            if (code == 0)
            {
                return true;
            }

            Debug.LogError(code + " - " + System.Uri.UnescapeDataString(msg));
            return false;
        }

        /// <summary>
        /// With no stored user id a guest account is registered; otherwise the existing account is
        /// fetched. Both replies go through HandleUserData.
        /// </summary>
        public void InitUserInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                RegisterGuest();
            }
            else
            {
                GetUserInfo();
            }
        }

        public void QueryCompletionRecordCount(string missionId = null,int days = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            // The count comes back as an OnCreditMissionCompletionQueried event carrying the
            // total, not as a return value.
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleCompletionCountQuery, missionId, days);
        }

        public void QueryGlobalMissionCompletion(int size = 30,int index = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            // Passes 0 days, a page size of 30 and page 1; the reply updates the achievement
            // records rather than sending an event.
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleGlobalMissionQuery,null,0,size,index);
        }

        public void GetServerTime()
        {
            m_HttpHandler.HealthCheck(str =>
            {
                m_ServerTimestamp = str;
            });


        }

        public void RegisterGuest()
        {
            m_HttpHandler.RegisterGuest(HandleUserData);


        }

        public void BindUserWechat(string appId,string code)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            // The platform is fixed to "wechat". The reply goes through HandleUserData, so a
            // successful bind also fires OnCreditUserInfoFetched and the refresh requests in
            // CreditMgr.
            m_HttpHandler.BindSocial(appId, DataClassHandler<CreditLocalData>.data.userId, code, "wechat", HandleUserData);
        }

        public void GetUserInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetUserInfo(DataClassHandler<CreditLocalData>.data.userId,HandleUserData);
        }

        /// <summary>
        /// Shared by the register, fetch and bind replies. Local data is updated before the event
        /// is sent, so listeners read the new values; the analytics event is sent only when the
        /// returned id is non-empty.
        /// </summary>
        void HandleUserData(CreditHttpPortData.UserDataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.UpdateNetData(data.data);
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditUserInfoFetched);
                    if (!string.IsNullOrEmpty(data.data.id))
                    {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("user", data.data.id);
                    }
                }
            }
        }

        public void GetMissionInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetMissioninfo(DataClassHandler<CreditLocalData>.data.userId, UpdateMissions);
        }

        /// <summary>
        /// Defaults to a bonus of 0, a cost of 0 and a multiple of 1.
        /// </summary>
        public void MissionSubmit(string missionId,int bonus = 0, int cost = 0, int multiple = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }

            m_HttpHandler.MissionSubmit(DataClassHandler<CreditLocalData>.data.userId, missionId, HandleMissionReward, bonus,cost,multiple);
        }

        public void MissionSubmitMultple(string missionId,string recordId)
        {
            // The double-reward submit also requires non-empty mission and record ids.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(missionId) || string.IsNullOrEmpty(recordId))
            {
                return;
            }

            m_HttpHandler.MissionSubmitMultiple(DataClassHandler<CreditLocalData>.data.userId, missionId, recordId, HandleMissionRewardMultiple);
        }

        /// <summary>
        /// The handler receives the raw reply without the code check that the other replies get.
        /// </summary>
        public void QueryMissionCompletion(Action<CreditHttpPortData.Mission_Query.DataReceive> handler,string missionId = null, int days = 1, int size=30, int index=1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }

            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId,  handler, missionId,days,size,index);
        }

        void UpdateMissions(CreditHttpPortData.Get_Mission_Info.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if(data.data!=null)
                {
                    // The whole reply object is sent, not just data.data; CreditTaskMgr casts
                    // args[0] back to Get_Mission_Info.DataReceive.
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionInfoFetched, data);



                }
            }
        }

        private void HandleMissionReward(CreditHttpPortData.Mission_Submit.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // The server's current_coin replaces the local count; the event then carries
                    // the SubData that CreditTaskMgr casts and dispatches on by mission id.
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);

                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionVerified,data.data);
                }
            }
        }

        private void HandleMissionRewardMultiple(CreditHttpPortData.Mission_Submit_Multi.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);

                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionDoubled, data.data);
                }
            }
        }

        void HandleCompletionCountQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {

                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionCompletionQueried, data.data.total);
                }
            }
        }

        void HandleGlobalMissionQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // Only the records list is passed to the achievement data; paging fields in
                    // the reply are ignored here.
                    DataClassHandler<CreditLocalData>.data.achievementData.UpdateNetData(data.data.records);

                }
            }
        }

        public void WithdrawRequest(string missionId,string realName,string cardId,string payRemark = "", string comment = "")
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(missionId))
            {
                return;
            }

            // The submit is skipped when there is no user id or the mission id is empty; realName
            // and cardId are sent without checks.
            m_HttpHandler.WithdrawRequest(DataClassHandler<CreditLocalData>.data.userId, missionId, realName, cardId, HandleWithdraw, payRemark, comment);

        }

        public void GetWithdrawInfos()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetWithdrawInfo(DataClassHandler<CreditLocalData>.data.userId, RefreshWithdrawInfo);
        }

        private void HandleWithdraw(CreditHttpPortData.Withdraw_Request.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // After a withdraw the local coin count is overwritten with the server balance
                    // before OnCreditWithdrawProgressed is sent.
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);

                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawProgressed);

                }
            }
        }

        private void RefreshWithdrawInfo(CreditHttpPortData.Get_Withdraw_Info.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // Stores today's exchange rate and the withdraw missions together on the
                    // withdraw data.
                    DataClassHandler<CreditLocalData>.data.withdrawData.UpdateNetData(data.data.today_exchange_rate,data.data.missions);

                }
            }
        }


        public void BindInviteCode(string code)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }

            m_HttpHandler.BindInviteCode(DataClassHandler<CreditLocalData>.data.userId, code, HandleBindInviteCode);
        }

        public void GetInviteRecord()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }

            m_HttpHandler.GetInviteRecord(DataClassHandler<CreditLocalData>.data.userId, false, HandleGetInviteRecord);
        }

        private void HandleBindInviteCode(CreditHttpPortData.Bind_Invitation.DataReceive data)
        {
            // Success requires both code 0 and a non-null payload; anything else, including a
            // success code with no data, opens the common popup showing the server message.
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                // The floating message is filled in with the awarded amount.
                TSingleton<FloatMessage>.S.ShowMsg(string.Format("成功受邀,奖励{0}金币",data.data.award));
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditInviteAward);
            }
            else
            {

                UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel,null,string.Format("{0}",data.msg));

            }
        }
        
        private void HandleGetInviteRecord(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg))
            {
                if (data.data != null)
                {
                    // Only the total from the invite record reply is broadcast.
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditInviteInfoFetched, data.data.total);
                }
            }
        }

    }
}
