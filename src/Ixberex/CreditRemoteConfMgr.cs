/*
 * Reads one remote key-value entry at start-up to decide whether withdrawal is offered for the
 * running app version. hasWithdraw starts false and becomes true only when the fetched list
 * contains the current version, at which point a withdraw remote-config event is broadcast. Failed
 * requests and non-matching versions leave it false, and nothing sets it back to false.
 */
using System.Collections.Generic;
using LitJson;
using Proyecto26;
using RSG;
using UnityEngine;
using System;

namespace Ixberex
{
    public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
    {

        /// <summary>
        /// Mirrors the JSON reply, where v carries the text that is split into the list of
        /// versions.
        /// </summary>
        public class RemoteConfData
        {
            public string app { get; set; }
            public string k { get; set; }
            public string ns { get; set; }
            public string v { get; set; }
        }
        public class RemoteConfResponse
        {
            public RemoteConfData data { get; set; }
            public string msg { get; set; }
            public bool success { get; set; }
        }

        private bool m_HasWithdraw;
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public bool hasWithdraw
        {
            get
            {
                return m_HasWithdraw;
            }
        }

        public void Init()
        {
            // Dictionary.Add throws on a duplicate key, so Init may run only once per instance.
            m_Headers.Add("Content-Encoding", "gzip");
            FetchWithdrawState();
        }

        private void FetchWithdrawState()
        {
            // For an app name of "demo" the request path becomes "/v1/kv/demo/ios/withdraw".
            string subUrl = string.Format("/v1/kv/{0}/ios/withdraw", CreditHttpConfig.remoteConfAppName);

            IPromise<ResponseHelper> promise = RestClient.Request(new RequestHelper()
            {
                Uri = CreditHttpConfig.remoteConfUrl + subUrl,
                Method = "GET",
                Timeout = 10,
                ContentType = "application/json",
                Headers = m_Headers
            });
            promise.Then(response =>
            {
                // The body is parsed only for status 200 with an empty error; every other reply is
                // logged and leaves the flag unchanged.
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                {
                    RemoteConfResponse confResponse = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                    if (confResponse != null && confResponse.success)
                    {
                        List<string> ws = Helper.String2ListString(confResponse.data.v);
                        // An exact string match against Application.version is required, so "1.2"
                        // in the list does not enable "1.2.0".
                        if (ws.Contains(Application.version))
                        {
                            m_HasWithdraw = true;

                            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRemoteConfFetched,CreditRemoteConfType.Withdraw.ToString());
                        }
                        
                    }
                    
                }
                else
                {
                    Debug.LogError(string.Concat(response.StatusCode," >>> ", response.Error));
                }
            }, reject =>
            {
                Debug.LogError(reject.Message);
            }).Catch(e => Debug.LogError(e));
        }

    }
}
