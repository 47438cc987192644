/*
 * Drives one row of the upgrade shop list. It fills the icon, name and level from the upgrade-item
 * table row for its index, then shows either a gas price with an active button or a greyed, locked
 * state. The unlock test compares the item's level with level_Buy_Cash from the unlock row for the
 * player's max level. That test runs on setup, on every gas-added event registered through the
 * owning panel, and again on click. A purchase goes through the handler of the player's upgrade
 * data for the item's level, after which the price text is rebuilt.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace SydaTia.Game
{
    public class ShopItemBase : IUListItemView
    {
        [SerializeField] Image m_ImgIcon;
        [SerializeField] Text m_TxtLvl;
        [SerializeField] Text m_TxtLvlBorder;
        [SerializeField] Text m_TxtName;
        [SerializeField] Button m_BtnBuy;
        [SerializeField] Image m_ImgCoinBuy;
        [SerializeField] Image m_ImgGasBuy;
        [SerializeField] Text m_TxtBuy;
        [SerializeField] Image[] m_GreyImgs;

        TDUpgradeItem m_Conf;
        MergeItemData m_Data;

        PopButton m_PopCtrl;

        void Awake()
        {
            // RefreshUI only ever turns the coin icon off, so it stays hidden for the cell's
            // lifetime.
            m_ImgCoinBuy.gameObject.SetActive(false);
            m_BtnBuy.onClick.AddListener(OnClickBuy);
            // The PopButton component may be absent, so RefreshUI null-checks it before toggling
            // it.
            m_PopCtrl = m_BtnBuy.GetComponent<PopButton>();
            
        }

        public void SetItem(AbstractPanel panel, int id)
        {
            // Registered through the owning panel each time the cell is set, so later gas changes
            // re-run RefreshUI.
            panel.RegisterEvent(EventID.OnGasAdd, OnGasAdd);

            // The list index passed in is used directly as the row index into dataList.
            m_Conf = TDUpgradeItemTable.dataList[id];
            m_ImgIcon.sprite = panel.FindSprite(m_Conf.icon);
            m_ImgIcon.SetNativeSize();
            m_TxtName.text = TDLanguageTable.Get(m_Conf.name);
            // Looked up by the item's level, not by id. OnClickBuy tolerates a null result through
            // its ?. call.
            m_Data = PlayerInfoMgr.GetUpgradeItemData(m_Conf.level);
           
            RefreshUI();

            m_TxtLvl.text = "lv."+m_Conf.level;
            m_TxtLvlBorder.text = m_Conf.level.ToString();
        }

        void OnGasAdd(int key, params object[] param)
        {
            RefreshUI();
        }

        void RefreshUI()
        {
            // Example: if the unlock row for the player's max level has level_Buy_Cash 5, items of
            // level 1 to 5 are buyable and items of level 6 and up show as locked.
            if (TDUnlockLevelTable.GetData (PlayerInfoMgr.data.maxLevel).level_Buy_Cash >= m_Conf.level)
            {
                ModifyEffect(0);
                // The price for this level is formatted as a short big-number string with an empty
                // suffix.
                m_TxtBuy.text = BigIntToShortHelper.BigToShortString(PlayerInfoMgr.GetBuyGasPrice(m_Conf.level), "", BigIntToShortHelper.ShortType.ShortLine);
                m_ImgGasBuy.gameObject.SetActive(true);
                m_ImgCoinBuy.gameObject.SetActive(false);
                m_BtnBuy.interactable = true;
                if (m_PopCtrl != null)
                {
                    m_PopCtrl.enabled = true;
                }
            }
            else
            {
                // A fixed locked-state label replaces the price.
                m_TxtBuy.text = "未解锁";
                m_ImgGasBuy.gameObject.SetActive(false); 
                m_BtnBuy.interactable = false;
                ModifyEffect(1);
                if (m_PopCtrl != null)
                {
                    m_PopCtrl.enabled = false;
                }
            }
        }

        /// <summary>
        /// A value of 0 restores normal colours. Any other value tints the listed images to 0.7
        /// grey and turns the icon black as a silhouette.
        /// </summary>
        void ModifyEffect(float value)
        {
            for (int i = 0; i < m_GreyImgs.Length; i++)
            {
                m_GreyImgs[i].color = value == 0 ? Color.white : new Color(0.7f,0.7f,0.7f,1);
            }
            m_ImgIcon.color = value == 0 ? Color.white : Color.black;
        }

        void OnClickBuy()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, ""));
            // Re-checked at click time; when the check fails, the click only plays the sound.
            if (TDUnlockLevelTable.GetData(PlayerInfoMgr.data.maxLevel).level_Buy_Cash >= m_Conf.level)
            {
                m_Data?.GetHandler().ProcessGasClickAction();
                // Rebuilt after the purchase so the label shows what GetBuyGasPrice returns now.
                m_TxtBuy.text = BigIntToShortHelper.BigToShortString(PlayerInfoMgr.GetBuyGasPrice(m_Conf.level), "", BigIntToShortHelper.ShortType.ShortLine);
            }
        }

    }
}
