/*
 * Three icon kinds with the default values Error 0, Warning 1 and Information 2.
 */
namespace Sylarel.Modules.src.Utils
{
    internal enum CVSMessageIcon
    {
        Error,
        Warning,
        Information
    }
}
