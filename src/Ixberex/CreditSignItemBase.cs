using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    // One sign-in day: its reward, whether it is signed, and whether it is today's.
    public class CreditSignItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtDay;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private GameObject m_ObjSigned;
        [SerializeField] private GameObject m_ObjToday;

        public void SetView(int index)
        {
            CreditSignData signData = DataClassHandler<CreditLocalData>.data.signData;
            // Today's day is the next one to sign, or the one signed today; the views are today's week.
            int today = signData.isGetDaily() ? signData.signId - 1 : signData.signId;
            int day = today - today % TDCreditSignTable.count + index;
            m_TxtDay.text = TDCreditLanguageTable.GetFormat("sign_day", index + 1);
            m_TxtReward.text = TDCreditSignTable.dataList[index].reward.ToString();
            m_ObjSigned.SetActive(day < signData.signId);
            m_ObjToday.SetActive(day == today);
            if (day == today)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckSign);
            }
        }
    }
}
