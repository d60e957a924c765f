/*
 * Outcome of an install manager step; the values run from 0 to 3 in declared order.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public enum ReturnStatusType
    {
        NotStarted,
        InProgress,
        Success,
        InvalidArguments
    }
}
