/*
 * A coin in the prize pop-up that shows its value. On its first tap after Show it submits the
 * value to the server, records the bonus locally and closes the pop-up by event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    // A coin of the prize pop-up; a tap pays its value once.
    public class CreditPopPrizeItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtValue;
        [SerializeField] private Button m_BtnCoin;

        private int m_Value;
        private bool m_IsClicked;

        private void Awake()
        {
            m_BtnCoin.onClick.AddListener(OnClickCoin);
        }

        public void Show(int count)
        {
            m_Value = count;
            m_IsClicked = false;
            m_TxtValue.text = count.ToString();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClickCoin()
        {
            // Show clears this flag, so each showing pays at most once however often the button is
            // tapped.
            if (m_IsClicked)
            {
                return;
            }
            m_IsClicked = true;
            TSingleton<CreditServerMgr>.S.MissionSubmit("daily_popcoin", m_Value);
            DataClassHandler<CreditLocalData>.data.DoPopBonus();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditGetPropClosed);
        }
    }
}
