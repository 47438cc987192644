/*
 * Keeps the wheel spin allowance, reset to 10, and a running total of spins used.
 */
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    public class CreditWheelData : DataDirtyHandler
    {
        public int chance = 10;
        public int totalWheelCount;

        /// <summary>
        /// Spends count chances only if enough remain. With 7 left, 3 succeeds and leaves 4, while
        /// 8 fails and changes nothing. Negative counts fail.
        /// </summary>
        public bool CalcWheelChance(int count)
        {
            if (count < 0)
            {
                return false;
            }
            if (chance - count < 0)
            {
                return false;
            }

            chance -= count;
            totalWheelCount += count;
            SetDataDirty();
            return true;
        }

        public void ResetWheel()
        {
            chance = 10;
            SetDataDirty();
        }
    }
}
