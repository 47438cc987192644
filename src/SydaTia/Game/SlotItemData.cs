/*
 * Saved record of which item level sits in which slot; SetData stores both and marks the record
 * dirty.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SlotItemData : DataDirtyHandler
    {
        public int slotIndex;
        public int lvlId;

        public void SetData(int index, int lvl)
        {
            lvlId = lvl;
            slotIndex = index;
            SetDataDirty();
        }
    }
}
