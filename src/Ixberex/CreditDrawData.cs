/*
 * Dirty-tracked data that holds only a daily count.
 */
namespace Ixberex
{
    public class CreditDrawData : DataDirtyHandler
    {
        public int dailyCount;
    }
}
