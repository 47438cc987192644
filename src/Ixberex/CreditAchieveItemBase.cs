/*
 * An achievement row that keeps the task row's behaviour unchanged.
 */
namespace Ixberex
{
    public class CreditAchieveItemBase : CreditTaskItemBase
    {
    }
}
