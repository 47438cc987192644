/*
 * Draws an egg prize by weight and pays it out. GetRandomTarId returns an index into both arrays,
 * and GetDrawReward uses that index to spend one daily draw, save, submit the prize's points and
 * announce completion.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class DrawMgr : TSingleton<DrawMgr>
    {
        // Egg prizes in points and their weights.
        private int[] m_Prizes = { 10, 20, 50, 100 };
        private int[] m_Weights = { 50, 30, 15, 5 };

        public int GetRandomTarId()
        {
            int total = 0;
            foreach (var weight in m_Weights)
            {
                total += weight;
            }
            int random = RandomHelper.Range(0, total);
            for (int i = 0; i < m_Weights.Length; i++)
            {
                // Subtracts each weight until the value goes negative. For example, 60 minus 50
                // leaves 10, then minus 30 gives -20, so index 1 is returned (20 points).
                random -= m_Weights[i];
                if (random < 0)
                {
                    return i;
                }
            }
            return 0;
        }

        public void GetDrawReward(int id)
        {
            var creditData = DataClassHandler<CreditLocalData>.data;
            creditData.drawData.dailyCount--;
            creditData.SetDataDirty();
            CreditServerMgr.S.MissionSubmit("egg", m_Prizes[id]);
            EventSystem.S.Send(EventID.OnDrawComplete);
        }
    }
}
