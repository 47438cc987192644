/*
 * This is a merge-game board of drag-and-drop slots. The container gathers its child slots,
 * numbers them, and keeps a sorted pool of empty ones, while each slot handles pointer press, drag
 * and release for the item it holds. On release a slot asks the container to move, merge, swap or
 * recycle the item, and the container then updates both slots, the empty pool and the data kept by
 * MergeMgr. A slot's lock is set on press and cleared by SetItem or by the end of a return tween;
 * while it is set, new presses are ignored and the slot is refused as a drop target. Icons come
 * from the holding panel, so SetHoldingPanel must run before items are placed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Container 持有 N个slot
    /// Slots 持有 Item
    /// </summary>
    public class DragnDropContainer : MonoBehaviour
    {
        /// <summary>
        /// Seconds a released item takes to scale and slide back into its slot in DoItemBack.
        /// </summary>
        public float dropDuration = 0.15f;

        private Dictionary<int, DragnDropSlot> m_DictAllSlots = new Dictionary<int, DragnDropSlot>();
        /// <summary>
        /// Empty slots kept in ascending id order, so PopEmptySlot() hands out the lowest free
        /// index first.
        /// </summary>
        private List<DragnDropSlot> m_LstEmpties = new List<DragnDropSlot>();

        private DragnDropSlot[] m_Slots;
        private AbstractPanel   m_HoldingPanel;

        public bool isFull
        {
            get
            {
                return m_LstEmpties.Count == 0;
            }
        }

        public Dictionary<int, DragnDropSlot> dictAllSlots
        {
            get { return m_DictAllSlots; }
        }

        public void Init()
        {
            // Ids follow the order GetComponentsInChildren returns, and inactive slots are left
            // out, so the hierarchy decides the indices.
            m_Slots = transform.GetComponentsInChildren<DragnDropSlot>();
            for (int i = 0; i < m_Slots.Length; i++)
            {
                m_Slots[i].Init(i,this);
                // Dictionary.Add throws on a repeated key, so Init runs once per container.
                m_DictAllSlots.Add(i, m_Slots[i]);
                m_LstEmpties.Add(m_Slots[i]);
            }
        }

        public void SetHoldingPanel(AbstractPanel panel)
        {
            m_HoldingPanel = panel;
        }

        public void InsertEmptySlot(DragnDropSlot slot)
        {
            // A slot already in the pool is not added twice.
            if(m_LstEmpties.Contains(slot))
                return;
            
            m_LstEmpties.Add(slot);
            // Re-sorting after each insert keeps the pool ordered by id; e.g. pool [2,5] plus slot
            // 1 becomes [1,2,5], and the next PopEmptySlot() returns slot 1.
            m_LstEmpties.Sort((a,b)=>{
                return a.id.CompareTo(b.id);
            });
        }

        public DragnDropSlot PopEmptySlot()
        {
            // Returns null when the board is full.
            if (m_LstEmpties.Count > 0)
            {
                DragnDropSlot ret = m_LstEmpties[0];
                m_LstEmpties.RemoveAt(0);
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Removes a chosen slot from the pool and reports whether it was there; CheckSlotItems
        /// uses it for the drop target.
        /// </summary>
        public bool PopEmptySlot(DragnDropSlot slot)
        {
            if(m_LstEmpties.Contains(slot))
            {
                m_LstEmpties.Remove(slot);
                return true;
            }

            return false;   
        }
        /// <summary>
        /// 处理数据升降级
        /// </summary>
        public void CheckSlotItems(DragnDropSlot src, DragnDropSlot des)
        {
            // 目标没有Item, 交换 
            if (des.item == null)
            {
                // Move: the target takes the dragged item at its current level and leaves the
                // empty pool, while the source is cleared and returned to the pool; SetItem on
                // both also releases their locks.
                des.SetItem(src.item, src.item.itemId);
                PopEmptySlot(des);
                src.SetItem(null,-1);
                InsertEmptySlot(src);
                MergeMgr.S.SwitchItemData(src,des);
            }
            else // 目标有Item 合并 升级
            {
                // Equal level ids merge; different ones make the two items trade places.
                if (src.item.itemId == des.item.itemId)
                {
                    // The target is locked so drops and presses on it are ignored until SetItem in
                    // the completion callback unlocks it; the source is still locked from its own
                    // press.
                    des.isLocked = true;
                    MergeMgr.S.MergeItemData(src,des);
                    // The dragged item is snapped onto the target's position before both items
                    // bounce.
                    src.item.transform.position = des.item.transform.position;

                    // Both tweens run together: each item moves 60 units away from the other and
                    // back in two 0.15-second yoyo loops, so the callback fires after 0.3 seconds.
                    DOTween.Sequence().Append(des.item.transform.DOLocalMove(des.item.transform.localPosition + new Vector3 (60,0,0),0.15f).SetLoops(2,LoopType.Yoyo))
                    .Join(src.item.transform.DOLocalMove(src.item.transform.localPosition + new Vector3 (-60,0,0),0.15f).SetLoops(2,LoopType.Yoyo)).OnComplete(()=>{
                        // The target rises one level only after the animation, e.g. two level-3
                        // items leave one level-4 item; the source item then goes to RecylePrefab,
                        // and its slot returns to the pool unlocked.
                        des.SetItem(des.item, des.item.itemId + 1);
                        MergeMgr.S.RecylePrefab(src.item,false);
                        src.SetItem(null, -1);
                        InsertEmptySlot(src);

                    });
                }
                else
                {
                    // Swap: the target's item is held aside because SetItem overwrites it; neither
                    // slot becomes empty, so the pool is untouched.
                    var tempItem = des.item;
                    des.SetItem(src.item, src.item.itemId);
                    src.SetItem(tempItem, tempItem.itemId);
                    MergeMgr.S.SwitchItemData(src,des);
                }
            }
        }

        /// <summary>
        /// 回收item
        /// </summary>
        public void DeleteSlotItem(DragnDropSlot src)
        {
            // With no table row for the level, no message shows, but the item is still removed.
            TDUpgradeItem item = TDUpgradeItemTable.GetLvlItem(src.item.itemId);
            if (item != null)
            {
                FloatMessage.S.ShowMsg(string.Format("回收了{0}福气",BigIntToShortHelper.BigToShortString(new BigInteger(item.priceRecycle), "", BigIntToShortHelper.ShortType.ShortLine)));
            }

            // Held aside because SetItem(null) drops the slot's reference, and RecylePrefab still
            // needs the item.
            var tempItem = src.item;
            src.SetItem(null, -1);
            InsertEmptySlot(src);
            MergeMgr.S.RemoveItemData(src);
            MergeMgr.S.RecylePrefab(tempItem,true);
            Ixberex.EventSystem.S.Send(EventID.OnItemRecycle);
        }

        public Sprite FindSprite(int itemId)
        {
            // Levels missing from the table give null; found ones need SetHoldingPanel to have
            // run.
            TDUpgradeItem item = TDUpgradeItemTable.GetLvlItem(itemId);
            if (item != null)
            {
                return m_HoldingPanel.FindSprite(item.icon);
            }
            return null;
        }

        public void ShowItemPopInfo()
        {
            int spawnCount = 0;
            foreach (var slot in m_DictAllSlots.Values)
            {
                // Locked slots, such as a merge target mid-animation or a slot being dragged, are
                // skipped.
                if (slot.item != null && !slot.isLocked)
                {
                    TDUpgradeItem item = TDUpgradeItemTable.GetLvlItem(slot.item.itemId);
                    if (item != null)
                    {
                        // Each pulse scales to 1.05 and back, and its delay is spawnCount times a
                        // fresh 0.1–0.2 random value, so the first item starts at once and the
                        // third waits 0.2–0.4 s; afterwards the slot shows the item's profit.
                        slot.item.transform.DOScale(Vector3.one * 1.05f,0.1f).SetLoops(2,LoopType.Yoyo).SetDelay(spawnCount ++ * RandomHelper.Range(0.1f,0.2f))
                            .OnComplete(()=>
                            {
                                WorldUIPanel.S.AllocateGas(slot.transform,BigIntToShortHelper.BigToShortString(new BigInteger(item.profit), "", BigIntToShortHelper.ShortType.ShortLine));
                            });
                    }
                }
            }
        }
    }

    public class DragnDropItem : MonoBehaviour
    {
        /// <summary>
        /// Level id of the item, -1 while unset; SetItem writes it through itemId.
        /// </summary>
        public int m_Id = -1;

        [SerializeField] private Image m_Icon;

        public int itemId
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
            }
        }

        public void SetIcon(Sprite spr)
        {
            if (m_Icon == null)
            {
                // Falls back to the Image on the same GameObject when none is serialized.
                m_Icon = gameObject.GetComponent<Image>();
            }
            m_Icon.sprite = spr;
            m_Icon.SetNativeSize();
        }

        public Sprite GetIconSpr()
        {
            if (m_Icon == null)
            {
                m_Icon = gameObject.GetComponent<Image>();
            }
            return m_Icon.sprite;
        }
    }

    /// <summary>
    /// Each slot holds at most one item under m_TrsItemSlot, plus two images and a level text that
    /// mirror it.
    /// </summary>
    public class DragnDropSlot : MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler
    {
        [SerializeField] private Image m_ImgHasItem;
        [SerializeField] private Image m_ImgFakeItem;
        [SerializeField] private Transform m_TrsItemSlot;
        [SerializeField] private Text m_TxtLvl;

        private DragnDropItem       m_Item;
        private DragnDropContainer  m_Container;
        private int                 m_Index;
        private bool                m_IsLocked = false;
        //点击偏移，体验优化
        private Vector3             m_MoveLocalOffset = new Vector3(0,50,0);
        
        public int id
        {
            get { return m_Index; } 
        }

        public DragnDropItem item
        {
            get { return m_Item; }
        }

        public bool isLocked
        {
            get { return m_IsLocked; }
            set { m_IsLocked = value; }
        }

        public void Init(int id,DragnDropContainer container)
        {
            m_Index = id;
            m_Container = container;
            m_ImgFakeItem.enabled = false;
            m_ImgHasItem.enabled = false;
            m_TxtLvl.text = "";
        }

        public void SetItem(DragnDropItem item,int lvlId = -1)
        {
            m_Item = item;
            if (item != null)
            {
                // The item is reparented first, so ResetTrs acts on it as a child of this slot.
                m_Item.transform.parent = m_TrsItemSlot;
                m_Item.gameObject.ResetTrs();
                m_Item.itemId = lvlId;
                m_Item.SetIcon(m_Container.FindSprite(lvlId));
                // The fake image copies the icon that was just looked up for the new level.
                m_ImgFakeItem.sprite = m_Item.GetIconSpr();
                m_ImgFakeItem.SetNativeSize();
                m_ImgHasItem.enabled = m_ImgFakeItem.enabled = true;
                m_TxtLvl.text = lvlId.ToString();
            }
            else
            {
                m_ImgHasItem.enabled = m_ImgFakeItem.enabled = false;
                m_ImgFakeItem.sprite = null;
                m_TxtLvl.text = "";
            }
            // Both branches end by unlocking, which is how moves, swaps and finished merges
            // release a slot.
            m_IsLocked = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only a press that picked up an item sets selectedObject, so a drag from an empty or
            // locked slot moves nothing.
            if (eventData.selectedObject != null)
            {
                GameExtensions.ScreenPosition2UIPosition(GameCamMgr.S.gameplayCamera,
                    UIMgr.S.uiRoot.uiCamera, Input.mousePosition, eventData.selectedObject.transform, m_MoveLocalOffset);
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUp(eventData);
        }

        /// <summary>
        /// The drop target decides the outcome. With nothing under the pointer, the item goes back.
        /// The recycle button sells it. Another slot gets a move, merge or swap. The same slot, a
        /// locked slot (e.g. one still merging) or any other object sends it back.
        /// </summary>
        private void PointerUp(PointerEventData eventData)
        {
            if (eventData.selectedObject != null)
            {
                if (eventData.pointerEnter == null) // 在外面 放回原位
                {
                    DoItemBack(eventData.selectedObject);
                }
                else
                {
                    if (eventData.pointerEnter.name == "btnRecycle")
                    {
                        m_Container.DeleteSlotItem(this);
                    }
                    else
                    {
                        var slot = eventData.pointerEnter.GetComponent<DragnDropSlot>();
                        // Dropping an item on its own slot or on a locked one counts as a cancel.
                        if (slot != null && slot != this && !slot.isLocked) // 在slot内  检查slot状态 处理数据
                        {
                            m_Container.CheckSlotItems(this, slot);
                        }
                        else
                        {
                            DoItemBack(eventData.selectedObject);
                        }
                    }
                }
                // Clearing the selection stops OnDrag movement and keeps a later release from
                // acting on this item again.
                eventData.selectedObject = null;
            }
        }

        /// <summary>
        /// The lock makes presses on this slot, and drops onto it, do nothing until SetItem or
        /// DoItemBack releases it.
        /// </summary>
        private void PointerDown(PointerEventData eventData)
        {
            // A press on a locked slot, such as one still returning or merging, is ignored.
            if(m_IsLocked)
                return;
            m_IsLocked = true;
            if (m_Item != null)
            {
                // The slot and then its item go last among their siblings, so the dragged item
                // draws above the others.
                transform.SetAsLastSibling();
                // Stops tweens still running on the item, such as the pop-info pulse, before it is
                // scaled up to 1.1.
                m_Item.transform.DOKill();
                m_Item.transform.localScale = Vector3.one * 1.1f;
                // selectedObject carries the grabbed item to OnDrag and PointerUp.
                eventData.selectedObject = m_Item.gameObject;
                eventData.selectedObject.transform.SetAsLastSibling();
                //修正可移动坐标
                GameExtensions.ScreenPosition2UIPosition(GameCamMgr.S.gameplayCamera,
                    UIMgr.S.uiRoot.uiCamera, Input.mousePosition, eventData.selectedObject.transform, m_MoveLocalOffset);
            }
        }

        private void DoItemBack(GameObject obj)
        {
            // Moves the slot's parent to the end of its siblings so the returning item is drawn on
            // top.
            transform.parent.SetAsLastSibling();
            // Reparenting before the tweens makes the zero local target this slot's item holder.
            obj.transform.parent = m_TrsItemSlot;
            obj.transform.DOScale(Vector3.one, m_Container.dropDuration);
            obj.transform.DOLocalMove(Vector3.zero, m_Container.dropDuration).OnComplete(()=>
            {
                // The slot unlocks only when the slide back ends, so it can't be grabbed again
                // mid-return.
                m_IsLocked = false;
            });
        }
        
       
    }

}
