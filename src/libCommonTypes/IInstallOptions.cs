namespace IXVEVO.CommonTypes.CSI
{
    public interface IInstallOptions
    {
        /// <summary>
        /// True for an option given without a value, which GetOption cannot distinguish from a
        /// missing one.
        /// </summary>
        bool CheckOption(string name);

        // returns string.Empty for an option that was not given
        string GetOption(string name);
    }
}
