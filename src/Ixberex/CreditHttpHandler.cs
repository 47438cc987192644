/*
 * Wraps each points-server endpoint in a method that builds its arguments and passes them to Send.
 * Send issues the request through RestClient and turns the reply into that endpoint's reply type.
 * Callers get their answer only through the callback: a parsed reply on success, or a reply with
 * code -1 when the status, the transport or the request fails. Exceptions thrown while parsing or
 * inside the callback are logged and not passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Proyecto26;
using RSG;
using UnityEngine;

namespace Ixberex
{
    // One HTTP call per points-server port; a failed call answers with code -1 and the error as msg.
    public class CreditHttpHandler
    {
        /// <summary>
        /// Built once per handler, so the device id is read at construction and the same header
        /// goes with every request.
        /// </summary>
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>() { { "X-Device-Id", DeviceID.Get() } };

        public void HealthCheck(Action<string> callback)
        {
            // On failure the reply's data field stays null, so the callback receives null rather
            // than any server text.
            Send<CreditHttpPortData.Health_Check.DataReceive>("GET", "health", null, data => callback(data.data));
        }

        public void RegisterGuest(Action<CreditHttpPortData.UserDataReceive> callback)
        {
            // A WeChat sign-in saves its id before the registration, and the account keeps it.
            Send("POST", "user/register_guest", new { app = CreditHttpConfig.remoteConfAppName, wechat_openid = UnityEngine.PlayerPrefs.GetString("wxid_temp_save_key") }, callback);
        }

        public void BindSocial(string appId, string userId, string code, string platform, Action<CreditHttpPortData.UserDataReceive> callback)
        {
            Send("POST", "user/bind_social", new { app_id = appId, user_id = userId, code = code, platform = platform }, callback);
        }

        public void GetUserInfo(string userId, Action<CreditHttpPortData.UserDataReceive> callback)
        {
            Send("GET", "user/info", new { user_id = userId }, callback);
        }

        public void GetMissioninfo(string userId, Action<CreditHttpPortData.Get_Mission_Info.DataReceive> callback)
        {
            Send("GET", "mission/info", new { user_id = userId }, callback);
        }

        public void MissionSubmit(string userId, string missionId, Action<CreditHttpPortData.Mission_Submit.DataReceive> callback, int bonus, int cost, int multiple)
        {
            Send("POST", "mission/submit", new { user_id = userId, mission_id = missionId, bonus = bonus, cost = cost, multiple = multiple }, callback);
        }

        public void MissionSubmitMultiple(string userId, string missionId, string recordId, Action<CreditHttpPortData.Mission_Submit_Multi.DataReceive> callback)
        {
            Send("POST", "mission/submit_multiple", new { user_id = userId, mission_id = missionId, record_id = recordId }, callback);
        }

        // days 0 asks for the global (achievement) missions' records of all time, days N for the last N days.
        public void QueryMissionRecord(string userId, Action<CreditHttpPortData.Mission_Query.DataReceive> callback, string missionId, int days, int size = 30, int index = 1)
        {
            // size and index go to the server unchanged; their defaults are 30 and 1.
            Send("GET", "mission/query", new { user_id = userId, mission_id = missionId, days = days, size = size, index = index }, callback);
        }

        public void WithdrawRequest(string userId, string missionId, string realName, string cardId, Action<CreditHttpPortData.Withdraw_Request.DataReceive> callback, string payRemark, string comment)
        {
            // realName and cardId travel in the JSON body and not in the URL, because this is a
            // POST.
            Send("POST", "withdraw/request", new { user_id = userId, mission_id = missionId, real_name = realName, card_id = cardId, pay_remark = payRemark, comment = comment }, callback);
        }

        public void GetWithdrawInfo(string userId, Action<CreditHttpPortData.Get_Withdraw_Info.DataReceive> callback)
        {
            Send("GET", "withdraw/info", new { user_id = userId }, callback);
        }

        public void BindInviteCode(string userId, string code, Action<CreditHttpPortData.Bind_Invitation.DataReceive> callback)
        {
            Send("POST", "invitation/bind", new { user_id = userId, code = code }, callback);
        }

        public void GetInviteRecord(string userId, bool flag, Action<CreditHttpPortData.Get_Invitation_Record.DataReceive> callback)
        {
            // A bool is written as True or False in the query, for example flag=True.
            Send("GET", "invitation/record", new { user_id = userId, flag = flag }, callback);
        }

        // GET sends the arguments as the query, POST as a JSON body.
        private void Send<T>(string method, string path, object args, Action<T> callback) where T : CreditHttpPortData.ReceiveBase, new()
        {
            // Query pairs come from the anonymous object's properties by reflection, with each
            // value escaped and a null value turned into an empty string. For new { user_id = "u
            // 1" } the suffix is ?user_id=u%201.
            string query = method == "GET" && args != null
                ? "?" + string.Join("&", args.GetType().GetProperties().Select(p => p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(args)))))
                : "";
            IPromise<ResponseHelper> promise = RestClient.Request(new RequestHelper()
            {
                Uri = CreditHttpConfig.serverUrl.TrimEnd('/') + "/" + path + query,
                Method = method,
                Timeout = 10,
                ContentType = "application/json",
                Headers = m_Headers,
                BodyString = method == "POST" ? JsonMapper.ToJson(args) : null
            });
            promise.Then(response =>
            {
                // Any status other than 200 counts as a failure even with no error text; for
                // example, 204 yields code -1 and msg "204 ".
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                {
                    callback(JsonMapper.ToObject<T>(response.Text));
                }
                else
                {
                    // new T() leaves every other field at its default, so callers must check code
                    // before reading data.
                    callback(new T() { code = -1, msg = string.Concat(response.StatusCode, " ", response.Error) });
                }
            }, reject => callback(new T() { code = -1, msg = reject.Message })).Catch(e => Debug.LogError(e));
        }
    }
}
