/*
 * Lists achievements as rows cloned from a template item into a scroll view. Opening the panel
 * registers for the achievement-checked event and builds one row per entry of the achievement map.
 * That event later refreshes every row in place by its index. Closing destroys the rows, so the
 * next open rebuilds them from current data.
 */
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditAchievementPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Button m_BtnBack;

		[SerializeField] private CreditAchieveItemBase m_ItemBase;
		[SerializeField] private ScrollRect m_Scroll;
        
        /// <summary>
        /// Clones owned by this panel, kept in creation order; UpdateItems relies on that order to
        /// match each row to the index it was given.
        /// </summary>
        List<GameObject>m_ObjItems = new List<GameObject>();
        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            this.RegisterEvent(CreditEventID.OnCreditAchievementChecked, UpdateItems);
            InitItems();
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_ObjItems.ForEach(p => Destroy(p));
            m_ObjItems.Clear();
        }

        void InitItems()
        {
            int index = 0;
            m_ItemBase.gameObject.SetActive(true);
            foreach (var item in DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveMap().Values)
            {
	            GameObject obj = GameObject.Instantiate(m_ItemBase.gameObject);
	            // Parents the clone under the scroll content so the list layout places it.
	            obj.transform.parent = m_Scroll.content;
	            obj.transform.ResetTrans();
				m_ObjItems.Add(obj);
	            obj.GetComponent<CreditAchieveItemBase>().UpdateItem(this, item, index);
                index++;
            }
			
			// The template row is shown while cloning and hidden after, so the clones are active on
			// every open.
			m_ItemBase.gameObject.SetActive(false);

        }
        void UpdateItems(int key, params object[] args)
        {
	        for (int i = 0; i < m_ObjItems.Count; i++)	
	        {
		        // Uses the index-only overload, so each row is refreshed by its position in
		        // m_ObjItems.
		        m_ObjItems[i].GetComponent<CreditAchieveItemBase>().UpdateItem(this, i);
	        }
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

    }
}
