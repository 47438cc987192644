/*
 * Picks a row of the wheel table at random, weighted by each row's weight. Cumulative weights are
 * built on the first call and reused after that, so later changes to the table are not picked up.
 */
using System.Collections.Generic;

namespace Ixberex
{
    public class CreditWheelMgr : TSingleton<CreditWheelMgr>
    {
        private List<int> m_LstWeights;
        public void Init()
        {
        }

        /// <summary>
        /// With weights 5, 3 and 2 the cumulative list is 5, 8, 10. A draw of 6 fails 6 &lt; 5 and
        /// passes 6 &lt; 8, so index 1 is returned. The result is a position in dataList, not a row
        /// id.
        /// </summary>
        public int GetRandomTarId()
        {
            if (m_LstWeights == null)
            {
                int totalWeight = 0;
                m_LstWeights = new List<int>();
                for (int i = 0; i < TDCreditWheelTable.count; i++)
                {
                    totalWeight += TDCreditWheelTable.dataList[i].weight;
                    m_LstWeights.Add(totalWeight);
                }
            }


            int random = RandomHelper.Range(0, m_LstWeights[m_LstWeights.Count - 1]);
            for (int i = 0; i < m_LstWeights.Count; i++)
            {
                if (random < m_LstWeights[i])
                {
                    return i;
                }
            }
            // Reached only when the draw is not below any cumulative weight; row 0 is returned in
            // that case.
            return 0;
        }


    }
}
