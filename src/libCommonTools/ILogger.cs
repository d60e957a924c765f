/*
 * Logging contract for info and error messages, each tagged with a category.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface ILogger
    {
        void LogInfo(string message, LogCat category);

        void LogError(string message, LogCat category);
    }
}
