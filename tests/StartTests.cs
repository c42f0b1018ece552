/*
 * Checks that once the host window exists the module is loaded: its options page, a workflow
 * provider found by its GUID with three operators, exactly two commands, and the checkout command
 * returning InvalidFileFormat for a file that isn't there.
 */
using System.Linq;
using Sylarel.Interop;
using Sylarel.Modules.src.GlobalSettings;
using Sylarel.Workflow;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void HostLoadsTheModuleThroughItsStart()
        {
            // Reading the title through Host.Ui forces the window and its UI thread into being
            // before SylarelApplication.Current is read.
            Host.Ui(() => Host.Window.Text);
            var application = SylarelApplication.Current;
            Assert.Contains(application.OptionsPages, p => p is EntClGlobalSettings);
            var provider = SylarelWorkflowFactory._WorkflowManager.Providers.Single(p => p.GUID == "{7E01F57F-A6F2-411B-B405-571F49D7016C}");
            Assert.Equal(3, provider.Operators.Count);
            Assert.Equal(new[] { "ENTERPRISE CLIENT CHECKOUT", "ENTERPRISE CLIENT VERSION CONTROL" }, application.Commands.Select(c => c.Name).OrderBy(n => n));
            Assert.Equal("InvalidFileFormat", Host.Ui(() => Host.Window.Execute("ENTERPRISE CLIENT CHECKOUT no-such-file.ncz|")));
        }
    }
}
