/*
 * Spawns collectible coins on a repeating timer until the stored daily drop count reaches the
 * DAILY_DROP_COUNT limit. Init reads the limit first and starts the timer only while today's count
 * is below it. Each tick allocates one coin at a random spot and tracks it. AddDropGetCount
 * records a pickup and forgets that coin. Once the limit is reached, it cancels the timer and
 * hides every coin still tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using SydaTia.Game;

namespace SydaTia.Game
{

public class DropCoinMgr : TSingleton<DropCoinMgr>
{
    int m_DropTimer = -1;
    private int m_DropMaxCount;
    private List<WorldUI_PopCoin> m_Coins = new List<WorldUI_PopCoin>();

    public void Init()
    {
       m_DropMaxCount = TDCreditConstTable.GetKeyInt("DAILY_DROP_COUNT");  
       // A repeating timer drops one coin every DAILY_DROP_DELAY, until the day's count is taken.
       if (DataClassHandler<CreditLocalData>.data.dropBonusCount < m_DropMaxCount)
           m_DropTimer = TMonoSingleton<Timer>.S.Post2Scale(OnDropCoin, TDCreditConstTable.GetKeyInt("DAILY_DROP_DELAY"), -1);
    }

    private void OnDropCoin(int count)
    {
      
        // Position is random with x in -266..266 and y in 270..300; the third argument is a random
        // value in 5..20.
        m_Coins.Add(WorldUIPanel.S.AllocateCoin(new Vector3(
                RandomHelper.Range(-266, 266),
                RandomHelper.Range(270, 300), 0f),
                RandomHelper.Range(5, 20)));
    }

    public void AddDropGetCount(WorldUI_PopCoin coin)
    {
        DataClassHandler<CreditLocalData>.data.DoDropBonus();

        if (m_Coins.Contains(coin))
        {
            m_Coins.Remove(coin);
        }

        // The comparison runs after the pickup is recorded, so the pickup that reaches the limit
        // is the one that clears the remaining coins.
        if(DataClassHandler<CreditLocalData>.data.dropBonusCount >= m_DropMaxCount)
            OnDropMax(0);
    }
    
    void OnDropMax(int key, params object[] args)
    {
        if (m_DropTimer > 0)
        {
            TMonoSingleton<Timer>.S.Cancel(m_DropTimer);
            m_DropTimer = -1;            
        }

        for (int i = 0; i < m_Coins.Count; i++)
        {
            if (m_Coins[i] != null)
            {
                m_Coins[i].Hide();
            }
        }
        
        m_Coins.Clear();        
    }
}

}
