namespace Ixberex
{
    // Pays a wheel prize; the wheel table names the subclass in its handlerName column.
    public abstract class CreditWheelHandler
    {
        public abstract void Handle(int amount);
    }

    public class CreditWheelPtHandler : CreditWheelHandler
    {
        public override void Handle(int amount)
        {
            TSingleton<CreditServerMgr>.S.MissionSubmit("wheel", amount);
        }
    }
}
