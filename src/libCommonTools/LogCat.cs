/*
 * Categories for log messages; Install is the only one defined.
 */
namespace IXVEVO.CommonTools.CSI
{
    public enum LogCat
    {
        Install
    }
}
