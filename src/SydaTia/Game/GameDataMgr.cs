/*
 * Creates the player and game info managers at singleton init, then relays day rollover and saving
 * to the persisted GameInfoData and PlayerInfoData.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;

namespace SydaTia.Game
{
public class GameDataMgr : TSingleton<GameDataMgr>
{
    PlayerInfoMgr m_PlayerInfoDataMgr;
    GameInfoDataMgr m_GameInfoDataMgr;

    public override void OnSingletonInit()
    {
        m_PlayerInfoDataMgr = new PlayerInfoMgr();
        m_GameInfoDataMgr = new GameInfoDataMgr();
    }

    public void Init()
    {
    }

    public void NewDay()
    {
        // Game data rolls over before player data; Save writes them in the opposite order.
        DataClassHandler<GameInfoData>.data.NewDay();
        DataClassHandler<PlayerInfoData>.data.NewDay();
    }
    
    public void Save()
    {
        DataClassHandler<PlayerInfoData>.Save(false);
        DataClassHandler<GameInfoData>.Save(false);
    }
}

}
