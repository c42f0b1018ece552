using Sylarel.Interop;
using Sylarel.Modules.src.GlobalSettings;
using Sylarel.Modules.src.Operators;
using Sylarel.Modules.src.SylarelCommands;

namespace Sylarel.Modules.src
{
    /// <summary>Started by the host when it loads the module: registers what the module offers.</summary>
    public class EnterpriseClientModule : ISylarelModule
    {
        public void Initialize()
        {
            SylarelApplication.Current.RegisterOptionsPage(new EntClGlobalSettings());
            EnterpriseClientOperatorProvider.Register();
            SylarelApplication.Current.RegisterCommand(new CmdCheckOut());
            SylarelApplication.Current.RegisterCommand(new CmdVersionControl());
        }
    }
}
