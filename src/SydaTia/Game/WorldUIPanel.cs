/*
 * Hands out the pooled coin and gas pop-ups of the world UI. When initialised as a singleton, it
 * moves itself under the UI root and registers a pool for each prefab, loading each prefab from
 * Resources under UI/WorldUI by the pool's name. Each allocation then takes an object from its
 * pool, parents it under this panel, places it and calls its Show.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    // Holds the world-UI pops above the panels; makes their pools on first use.
    public class WorldUIPanel : TMonoSingleton<WorldUIPanel>
    {
        const string COIN = "WorldUI_PopCoin", GAS = "WorldUI_PopGas";

        public override void OnSingletonInit()
        {
            transform.SetParent(UIMgr.S.uiRoot.transform);
            GameObjectPoolMgr.S.AddPool(COIN, Resources.Load("UI/WorldUI/" + COIN) as GameObject, 10, 1);
            GameObjectPoolMgr.S.AddPool(GAS, Resources.Load("UI/WorldUI/" + GAS) as GameObject, 20, 5);
        }

        public WorldUI_PopCoin AllocateCoin(Vector3 pos, int count)
        {
            var coin = Allocate(COIN).GetComponent<WorldUI_PopCoin>();
            // The coin is placed by local position, in this panel's space, while the gas pop
            // copies the target's world position.
            coin.transform.localPosition = pos;
            coin.Show(count);
            return coin;
        }

        public void AllocateGas(Transform target, string str)
        {
            var gas = Allocate(GAS).GetComponent<WorldUI_PopGas>();
            gas.transform.position = target.position;
            gas.Show(str);
        }

        GameObject Allocate(string poolName)
        {
            var obj = GameObjectPoolMgr.S.Allocate(poolName);
            // Re-parenting keeps every pop under this panel, which sits under the UI root,
            // whatever parent the pool left it with.
            obj.transform.SetParent(transform);
            return obj;
        }
    }
}
