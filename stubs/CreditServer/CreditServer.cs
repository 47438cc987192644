// Stand-in for the game's points server: an in-memory HTTP server on loopback (HttpListener, LitJson).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace CreditServerStandIn
{
    public class CreditServer
    {
        private class User
        {
            public string id, name, device_id, wechat_openid, invitation_code, invited_by;
            public long coin;
            public double cash;
            public bool has_withdrawn;
        }

        private class Record
        {
            public string id, user_id, mission_id;
            public long coin_delta, created;
            public int multiple;
            public bool doubled;
        }

        private class Option
        {
            public string id, text, description;
            public double amount;
            public int limit;
        }

        private const int Rate = 10000;
        private const long InviteAward = 1000, InviterAward = 2000;
        private static readonly Dictionary<string, long> s_Amounts = new Dictionary<string, long>()
        {
            { "daily_videoreward", 200 }, { "daily_merge", 300 }, { "daily_buy", 300 }, { "daily_merge_30", 500 },
            { "guide_reward", 500 }, { "achieve_1", 1000 }, { "achieve_2", 2000 }, { "achieve_3", 3000 }
        };
        private static readonly Option[] s_Options =
        {
            new Option() { id = "withdraw_0.3", amount = 0.3, text = "0.3元", description = "新人专享", limit = 1 },
            new Option() { id = "withdraw_1", amount = 1, text = "1元", description = "每日可提", limit = 1 },
            new Option() { id = "withdraw_5", amount = 5, text = "5元", description = "每日可提", limit = 1 },
            new Option() { id = "withdraw_20", amount = 20, text = "20元", description = "每日可提", limit = 1 }
        };

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<User> m_Users = new List<User>();
        private readonly List<Record> m_Records = new List<Record>();

        public string withdrawVersions = "1.0.0";

        public CreditServer(string prefix)
        {
            m_Listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        private void Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    object reply = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), ReadArgs(ctx.Request));
                    Reply(ctx.Response, reply == null ? 404 : 200, reply ?? Fail("not found"));
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(ctx.Response, 500, Fail(e.Message));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static void Reply(HttpListenerResponse response, int status, object reply)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonMapper.ToJson(reply));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        // The query's and the JSON body's arguments as strings, with the device id header.
        private static Dictionary<string, string> ReadArgs(HttpListenerRequest request)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string key in request.QueryString.AllKeys)
            {
                args[key] = request.QueryString[key];
            }
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (body.Trim().StartsWith("{"))
            {
                JsonData json = JsonMapper.ToObject(body);
                foreach (string key in json.Keys)
                {
                    args[key] = json[key] == null ? null : json[key].ToString();
                }
            }
            args["device_id"] = request.Headers["X-Device-Id"];
            return args;
        }

        private static object Ok(object data)
        {
            return new { code = 0, msg = "ok", data = data };
        }

        private static object Fail(string msg)
        {
            return new { code = 1, msg = msg };
        }

        private static object UserReply(User u, bool isNew)
        {
            return Ok(new { u.id, u.name, u.wechat_openid, u.invitation_code, u.has_withdrawn, u.coin, u.cash, is_new = isNew });
        }

        private static object RecordReply(Record r)
        {
            return new { r.id, r.mission_id, r.coin_delta, r.multiple, r.created };
        }

        private static long Amount(string missionId)
        {
            int n;
            if ((missionId.StartsWith("sign_") || missionId.StartsWith("level_")) && int.TryParse(missionId.Substring(missionId.IndexOf('_') + 1), out n))
            {
                // A sign pays its day of the week: sign_8 pays what sign_1 pays.
                return 100 * (missionId.StartsWith("sign_") ? (n - 1) % 7 + 1 : n);
            }
            return s_Amounts.TryGetValue(missionId, out long amount) ? amount : 0;
        }

        private object Answer(string path, Dictionary<string, string> a)
        {
            string Arg(string key) => a.TryGetValue(key, out string v) ? v ?? "" : "";
            if (path == "health")
            {
                return Ok(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
            }
            if (path.StartsWith("v1/kv/") && path.EndsWith("/withdraw"))
            {
                return new { success = true, msg = "ok", data = new { app = path.Split('/')[2], k = "withdraw", ns = "ios", v = withdrawVersions } };
            }
            if (path == "user/register_guest")
            {
                User known = m_Users.FirstOrDefault(p => p.device_id == Arg("device_id"));
                if (known != null)
                {
                    return UserReply(known, false);
                }
                int n = m_Users.Count + 1;
                User created = new User() { id = (10000 + n).ToString(), name = "游客" + n, device_id = Arg("device_id"), wechat_openid = Arg("wechat_openid"), invitation_code = (100000 + n * 37).ToString() };
                m_Users.Add(created);
                return UserReply(created, true);
            }
            User u = m_Users.FirstOrDefault(p => p.id == Arg("user_id"));
            if (u == null)
            {
                return Fail("用户不存在");
            }
            switch (path)
            {
                case "user/info":
                    return UserReply(u, false);
                case "user/bind_social":
                    u.wechat_openid = Arg("code");
                    return UserReply(u, false);
                case "mission/info":
                    return Ok(s_Amounts.Select(p => new { id = p.Key, limit_type = p.Key.StartsWith("achieve_") ? "global" : "daily", bonus = (double)p.Value }).ToList());
                case "mission/submit":
                {
                    int bonus = int.Parse(Arg("bonus")), multiple = int.Parse(Arg("multiple"));
                    long delta = (bonus > 0 ? bonus : Amount(Arg("mission_id"))) * multiple - int.Parse(Arg("cost"));
                    if (u.coin + delta < 0)
                    {
                        return Fail("金币不足");
                    }
                    u.coin += delta;
                    Record r = new Record() { id = (m_Records.Count + 1).ToString(), user_id = u.id, mission_id = Arg("mission_id"), coin_delta = delta, multiple = multiple, created = DateTimeOffset.Now.ToUnixTimeSeconds() };
                    m_Records.Add(r);
                    return Ok(new { coin_delta = delta, current_coin = u.coin, record = RecordReply(r) });
                }
                case "mission/submit_multiple":
                {
                    Record r = m_Records.FirstOrDefault(p => p.id == Arg("record_id") && p.user_id == u.id && p.mission_id == Arg("mission_id"));
                    if (r == null || r.doubled)
                    {
                        return Fail(r == null ? "记录不存在" : "奖励已翻倍");
                    }
                    r.doubled = true;
                    u.coin += r.coin_delta;
                    return Ok(new { r.coin_delta, current_coin = u.coin });
                }
                case "mission/query":
                {
                    int days = int.Parse(Arg("days")), size = int.Parse(Arg("size")), index = int.Parse(Arg("index"));
                    string[] ids = Arg("mission_id").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    long since = new DateTimeOffset(DateTime.Today.AddDays(1 - days)).ToUnixTimeSeconds();
                    List<Record> found = m_Records.Where(p => p.user_id == u.id && (ids.Length == 0 || ids.Contains(p.mission_id))
                        && (days == 0 ? p.mission_id.StartsWith("achieve_") : p.created >= since)).ToList();
                    return Ok(new { total = found.Count, records = found.Skip((index - 1) * size).Take(size).Select(RecordReply).ToList() });
                }
                case "withdraw/info":
                    return Ok(new { today_exchange_rate = Rate, missions = s_Options });
                case "withdraw/request":
                {
                    Option option = s_Options.FirstOrDefault(p => p.id == Arg("mission_id"));
                    if (option == null)
                    {
                        return Fail("提现选项不存在");
                    }
                    long need = (long)Math.Round(option.amount * Rate);
                    if (u.coin < need)
                    {
                        return Fail("金币不足");
                    }
                    u.coin -= need;
                    u.cash += option.amount;
                    u.has_withdrawn = true;
                    return Ok(new { current_coin = u.coin });
                }
                case "invitation/bind":
                {
                    User owner = m_Users.FirstOrDefault(p => p.invitation_code == Arg("code"));
                    string refusal = owner == null ? "邀请码不存在" : owner == u ? "不能填写自己的邀请码" : u.invited_by != null ? "已经绑定过邀请码" : null;
                    if (refusal != null)
                    {
                        return Fail(refusal);
                    }
                    u.invited_by = owner.id;
                    u.coin += InviteAward;
                    owner.coin += InviterAward;
                    return Ok(new { current_coin = u.coin, award = InviteAward });
                }
                case "invitation/record":
                    return Ok(new { total = m_Users.Count(p => p.invited_by == u.id) });
            }
            return null;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") ?? "http://127.0.0.1:8765/";
            CreditServer server = new CreditServer(prefix);
            server.Start();
            Console.WriteLine("Credit server stand-in listening on " + prefix + " (Enter to stop)");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
        }
    }
}
