/*
 * Lists the player's points and one button per withdrawal option, and rebuilds the rows each time
 * withdraw info or points change. Tapping an option compares the points with its price, then
 * either opens the confirm panel with the option's mission id or shows a shortage message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    // The points and one row per withdrawal option; an option the points cover goes on to the
    // confirm panel.
    public class CreditWithdrawPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtPts;
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private Button m_ItemBase;
        [SerializeField] private Transform m_TrsContent;

        private List<GameObject> m_ObjItems = new List<GameObject>();

        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(CloseSelfPanel);
            m_ItemBase.gameObject.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            RegisterEvent(CreditEventID.OnCreditWithdrawInfoFetched, UpdateItems);
            RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdateItems);
            // Draws at once so the panel shows current data before either event arrives.
            UpdateItems(0);
        }

        private void UpdateItems(int key, params object[] args)
        {
            CreditLocalData data = DataClassHandler<CreditLocalData>.data;
            m_TxtPts.text = data.strPt;
            // Old rows leave the list now, and Unity destroys them at the end of the frame.
            m_ObjItems.ForEach(p => Destroy(p));
            m_ObjItems.Clear();
            foreach (var item in data.withdrawData.lstItems)
            {
                GameObject obj = Instantiate(m_ItemBase.gameObject, m_TrsContent);
                obj.SetActive(true);
                obj.GetComponentInChildren<Text>().text = TDCreditLanguageTable.GetFormat("withdraw_item", item.cash, item.needPt);
                // Each pass of the loop has its own item variable, so every button captures its
                // own option.
                obj.GetComponent<Button>().onClick.AddListener(() => OnClickItem(item));
                m_ObjItems.Add(obj);
            }
        }

        private void OnClickItem(CreditWithdrawItemData item)
        {
            // Equal is enough: 100 points cover an option that needs 100, while 99 shows the
            // shortage message.
            if (DataClassHandler<CreditLocalData>.data.GetPts() >= item.needPt)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditWithdrawConfirmPanel, null, item.missionId);
            }
            else
            {
                FloatMessage.S.ShowMsg(TDCreditLanguageTable.GetFormat("withdraw_lack", item.needPt));
            }
        }
    }
}
