/*
 * Runs a prize wheel. On open it builds one item per wheel table row, rotated evenly around the
 * parent, and shows the remaining chances and points. A spin picks the target index from
 * CreditWheelMgr and turns the parent until that item ends at zero rotation. It then grants the
 * row's amount through its named handler and shows an interstitial. m_IsWheeling blocks new spins
 * and the back button while the wheel turns. Items are destroyed on close and rebuilt on the next
 * open.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWheelPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnWheel;
        [SerializeField] private Button m_BtnBack;
        [SerializeField] private GameObject m_ObjItemBase;
        [SerializeField] private Transform m_TrsItemParent;
        [SerializeField] private Text m_TxtPts;
        [SerializeField] private Text m_TxtWheelCount;

        private List<GameObject> m_ObjItems = new List<GameObject>();
        /// <summary>
        /// Added to every item's angle. It equals half a slice only when there are 8 slices.
        /// </summary>
        private float m_Offset = 22.5f;
        private int m_WheelPiece = 8;
        private bool m_IsWheeling;
        private int m_RewardId;
        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
            m_BtnWheel.onClick.AddListener(OnClickWheel);

            // The slice count follows the wheel table, so the initial value of 8 applies only
            // before this line runs.
            m_WheelPiece = TDCreditWheelTable.count;
        }

        protected override void OnPanelOpen(params object[] args)
        {
            this.RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdateWheelCount);
            InitWheelContent();
            UpdateWheelCount(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
            m_ObjItems.ForEach(p => { Destroy(p); });
            m_ObjItems.Clear();
        }

        private void InitWheelContent()
        {
            // With 8 rows each slice is 45 degrees, and item i is rotated to 45 * i + 22.5: 22.5,
            // 67.5, and so on.
            float interval = 360f / m_WheelPiece;
            for (int i = 0; i < m_WheelPiece; i++)
            {
                TDCreditWheel data = TDCreditWheelTable.dataList[i];
                var obj = GameObject.Instantiate(m_ObjItemBase, m_TrsItemParent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.Euler(new Vector3(0,0, interval * i + m_Offset));
                obj.GetComponent<CreditWheelItemBase>().UpdateItem(this, data, i);
                m_ObjItems.Add(obj);
            }
        }

        private void UpdateWheelCount(int key, params object[] args)
        {
            m_TxtWheelCount.text = string.Format("{0}", DataClassHandler<CreditLocalData>.data.wheelData.chance);
            m_TxtPts.text = string.Format("{0}:\n{1}", TDCreditLanguageTable.GetFormat("points_yourpoints"), DataClassHandler<CreditLocalData>.data.strPt);
        }
        private void OnClickBack()
        {
            if (!m_IsWheeling)
            {
                CloseSelfPanel();
            }
        }

        private void OnClickWheel()
        {
            if (m_IsWheeling) return;
            // A spin starts only when CalcWheelChance(1) returns true. The count text is refreshed
            // before the rotation begins.
            if (DataClassHandler<CreditLocalData>.data.wheelData.CalcWheelChance(1))
            {
                UpdateWheelCount(0, null);
                GoWheeling(true);
            }
        }

        private void GoWheeling(bool free = true)
        {
            m_IsWheeling = true;

            float interval = 360f / m_WheelPiece;
            m_RewardId = TSingleton<CreditWheelMgr>.S.GetRandomTarId();
            Log.i(m_RewardId);
            var eulerz = m_TrsItemParent.eulerAngles.z;
            // Random.Range(4, 7) gives 4 to 6 full turns. With 8 slices, 5 turns and reward 2, the
            // target is 1800 - 90 - 22.5 = 1687.5, which is -112.5 modulo 360. This cancels item
            // 2's own 112.5 degrees, so that item ends at zero rotation.
            m_TrsItemParent.DORotate(new Vector3(0, 0, 360 * Random.Range(4, 7) - m_RewardId * interval - m_Offset), 4.5f, RotateMode.FastBeyond360).OnUpdate(() =>
            {
                // Tracks how far the wheel has moved since the last marker, handling wrap past
                // 360. The marker moves forward after each 35 degrees of travel.
                var newz = m_TrsItemParent.eulerAngles.z;
                var dif = 0f;

                if (newz >= eulerz)
                    dif = newz - eulerz;
                else
                {
                    dif = 360 - eulerz + newz;
                }
                if (dif >= 35f)
                    eulerz = m_TrsItemParent.eulerAngles.z;
            }).OnComplete(() =>
            {
                m_IsWheeling = false;
                OnWheelComplete();
            }).SetEase(Ease.InOutCubic);
        }

        private void OnWheelComplete()
        {
            TDCreditWheel prize = TDCreditWheelTable.dataList[m_RewardId];
            // A zero amount grants nothing and shows no interstitial, but the count text is still
            // refreshed.
            if (prize.amount > 0)
            {
                CustomExtensions.CreateHandler<CreditWheelHandler>(prize.handlerName).Handle(prize.amount);
                AdDisplayer.Builder().SetPlacementID("MainInter").Show("CreditWheelInter");
            }
            UpdateWheelCount(0, null);
        }
    }
}
