/*
 * Holds the reward that a rewarded ad will grant. A caller stores a holder with SetHolder, and
 * when the ad succeeds, OnPropertyAdFinishSuccess lets that holder grant the reward. Coins and
 * items are granted by a multiple mission submit; gas is added to the player directly.
 */
using Ixberex;

namespace SydaTia.Game
{
    public interface IGetPropertyHolder
    {
        void GetProperty();
    }

    // Coins are doubled by the server for the reward's record.
    public class GetCoinPropertyHolder : IGetPropertyHolder
    {
        public BigInteger reward;
        public string missionId;
        public string recordId;

        public void GetProperty()
        {
            CreditServerMgr.S.MissionSubmitMultple(missionId, recordId);
        }
    }

    public class GetItemPropertyHolder : GetCoinPropertyHolder
    {
        /// <summary>
        /// Items are granted the same way as coins; the icon is the only extra field.
        /// </summary>
        public string icon;
    }

    public class GetGasPropertyHolder : IGetPropertyHolder
    {
        public BigInteger reward;

        public void GetProperty()
        {
            PlayerInfoMgr.AddGas(reward);
        }
    }

    public class GetPropertyMgr : TSingleton<GetPropertyMgr>
    {
        private IGetPropertyHolder m_Holder;

        public void SetHolder(IGetPropertyHolder holder)
        {
            m_Holder = holder;
        }

        public void OnPropertyAdFinishSuccess(bool click)
        {
            // SetHolder must have run first. The holder stays set afterwards, so each success
            // grants through the last holder stored.
            m_Holder.GetProperty();
        }
    }
}
