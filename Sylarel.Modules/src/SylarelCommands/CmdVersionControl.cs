/*
 * Host command that opens the version-control window, owned by SylarelApplication.MainWindow and
 * not modal, and reports success as soon as the window is shown.
 */
using Sylarel.Interop;
using Sylarel.Modules.src.VersionControl;
using Sylarel.Workflow;

namespace Sylarel.Modules.src.SylarelCommands
{
    /// <summary>Opens the version-control window.</summary>
    class CmdVersionControl : SylarelModuleCommand
    {
        public override string Name
        {
            get { return "ENTERPRISE CLIENT VERSION CONTROL"; }
        }

        /// <summary>
        /// The command takes no arguments, so none are registered.
        /// </summary>
        protected override void OnRegisterArguments()
        {
        }

        protected override CommandResult OnExecute(SylarelCommandEventArgs e)
        {
            new FrmVersionControl().Show(SylarelApplication.MainWindow);
            return CommandResult.Success;
        }
    }
}
