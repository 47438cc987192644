/*
 * Shows one wheel slot's prize amount as text, taken from its table row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWheelItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtAmount;

        public void UpdateItem(AbstractPanel panel, TDCreditWheel data, int index)
        {
            m_TxtAmount.text = data.amount.ToString();
        }
    }
}
