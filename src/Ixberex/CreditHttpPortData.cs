/*
 * Declares the points server's reply types, one nested class per endpoint, each reply deriving
 * from ReceiveBase for its code and msg. LitJson fills them by matching public field names to JSON
 * keys, so a field's name must stay equal to its key. CreditHttpHandler creates them, and a
 * transport failure yields an instance with code -1 and all other fields left at their defaults.
 */
using System.Collections.Generic;

namespace Ixberex
{
    // JSON shapes of the points server's replies (public fields for LitJson).
    public class CreditHttpPortData
    {
        public class ReceiveBase
        {
            /// <summary>
            /// CreditHttpHandler sets -1 locally for a failed call; any other value comes from the
            /// server.
            /// </summary>
            public int code;
            public string msg;
        }

        public class UserData
        {
            public string id;
            public string name;
            public string wechat_openid;
            public string invitation_code;
            public bool has_withdrawn;
            /// <summary>
            /// coin is a 64-bit whole count, while cash is a double.
            /// </summary>
            public long coin;
            public double cash;
            public bool is_new;
        }

        public class UserDataReceive : ReceiveBase
        {
            public UserData data;
        }

        public class Health_Check
        {
            public class DataReceive : ReceiveBase
            {
                /// <summary>
                /// The health reply's data is a plain string, which HealthCheck hands straight to
                /// its caller.
                /// </summary>
                public string data;
            }
        }

        public class Get_Mission_Info
        {
            public class MissionInfo
            {
                public string id;
                public string limit_type;
                public double bonus;
            }

            public class DataReceive : ReceiveBase
            {
                public List<MissionInfo> data;
            }
        }

        public class Mission_Submit
        {
            public class RecordData
            {
                public string id;
                public string mission_id;
            }

            /// <summary>
            /// CreditAchieveData checks record.mission_id against the achievement table to tell
            /// achievement rewards apart from all other rewards.
            /// </summary>
            public class SubData
            {
                public long coin_delta;
                public long current_coin;
                public RecordData record;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Mission_Submit_Multi
        {
            public class SubData
            {
                public long current_coin;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Mission_Query
        {
            public class MissionRecord
            {
                public string id;
                /// <summary>
                /// CreditAchieveData.UpdateNetData matches this against each achievement recorder's
                /// portId.
                /// </summary>
                public string mission_id;
            }

            public class SubData
            {
                public int total;
                public List<MissionRecord> records;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Withdraw_Request
        {
            public class SubData
            {
                public long current_coin;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Get_Withdraw_Info
        {
            public class MissionRecord
            {
                public string id;
                public double amount;
                public string text;
                public string description;
                public int limit;
            }

            public class SubData
            {
                public int today_exchange_rate;
                public List<MissionRecord> missions;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Bind_Invitation
        {
            public class SubData
            {
                public long current_coin;
                public long award;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }

        public class Get_Invitation_Record
        {
            public class SubData
            {
                public int total;
            }

            public class DataReceive : ReceiveBase
            {
                public SubData data;
            }
        }
    }
}
