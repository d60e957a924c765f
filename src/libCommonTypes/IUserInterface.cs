/*
 * A user interface the host starts; the host returns Start's value as the program's exit code.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public interface IUserInterface
    {
        string Name { get; }

        int Start();
    }
}
