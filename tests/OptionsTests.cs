/*
 * Tests the options page of the enterprise client. It covers choosing a service address, project
 * and template and saving them into the active drawing, how the address list is built, and a
 * refused sign-in. Each test starts the server, signs out, deletes the history file and opens a
 * new drawing, so the dialog starts with no saved settings and no user. Choosing an address then
 * brings up the login dialog, which LoginTests.SignIn answers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Login.Authentication;
using Sylarel.Interop;
using Sylarel.Modules.src.GlobalSettings;
using Sylarel.Modules.src.Utils;
using Xunit;
using ZenbeRex.DataTransfer.src;

namespace Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// SylarelHistory keeps the entered service addresses in this temp file, so deleting it
        /// empties the history.
        /// </summary>
        private static readonly string History = Path.GetTempPath() + "Sylarel.EntCl.SylarelHistory.tmp";

        public OptionsTests()
        {
            Host.StartServer();
            Logining.Logout();
            File.Delete(History);
            Host.Ui(() => SylarelApplication.Current.Sylarel.New(Path.Combine(Path.GetTempPath(), "options.ncz")));
        }

        private static Form OpenOptions(out System.Threading.Tasks.Task<string> closed)
        {
            // Execute blocks until the modal dialog closes, so it runs through Host.Begin; the
            // string it returns, "OK" after saving, becomes the task's result.
            closed = Host.Begin(() => Host.Window.Execute("OPTIONS"));
            return Host.WaitForm("OptionsDialog");
        }

        private static ComboBoxEdit Combo(Form dialog, string name) { return Host.Control<ComboBoxEdit>(dialog, name); }

        [Fact]
        public void SavesTheSettingsIntoTheDrawingAndShowsThemAgain()
        {
            Form dialog = OpenOptions(out var closed);
            var typed = Host.Begin(() =>
            {
                ComboBoxEdit service = Combo(dialog, "cmbServerServiceAddress");
                service.Text = DataTransferTests.ServiceUrl;
                // OnKeyDown is protected, so reflection calls it to press Enter in the address
                // box. This starts sign-in with a modal login dialog, which is why it runs in
                // Begin.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new KeyEventArgs(Keys.Return) });
                return 0;
            });
            LoginTests.SignIn("demo", "demo");
            typed.WaitResult();
            Host.Ui(() =>
            {
                // Once signed in, the project list is filled from the server in the server's
                // order.
                Assert.Equal(new[] { "Merkez", "Kuzey" }, Combo(dialog, "cmbProjects").Properties.Items.Cast<object>().Select(o => o.ToString()));
                Combo(dialog, "cmbProjects").SelectedIndex = 0;
                Combo(dialog, "cmbTemplates").SelectedIndex = 0;
                Host.Control<ButtonEdit>(dialog, "btnAfterCheckOut").Text = "after.NWFX";
                Host.Control<Button>(dialog, "btnOK").PerformClick();
            });
            Assert.Equal("OK", closed.WaitResult());
            EntClSettings saved = EntClSettings.GetFromActiveNCZ();
            Assert.Equal(DataTransferTests.ServiceUrl + " Merkez Parseller after.NWFX", saved.ServiceURL + " " + saved.Project.Name + " " + saved.Template.Name + " " + saved.FileAfterCheckOut);
            // Saving also adds the address to the history.
            Assert.Contains(DataTransferTests.ServiceUrl, SylarelHistory.Get("EntCl.ServiceUrl"));

            dialog = OpenOptions(out closed);
            Host.Ui(() =>
            {
                Assert.Equal(DataTransferTests.ServiceUrl, Combo(dialog, "cmbServerServiceAddress").Text);
                Assert.Equal("Merkez", Combo(dialog, "cmbProjects").SelectedItem.ToString());
                Assert.Equal("Parseller", Combo(dialog, "cmbTemplates").SelectedItem.ToString());
                // Clearing the template and pressing OK removes the settings from the drawing
                // altogether.
                Combo(dialog, "cmbTemplates").SelectedIndex = -1;
                Host.Control<Button>(dialog, "btnOK").PerformClick();
            });
            closed.WaitResult();
            Assert.False(EntClSettings.IsExistInActiveNCZ);
        }

        [Fact]
        public void ServiceListTakesParametersThenHistoryElseTheConfig()
        {
            SylarelHistory.Add("EntCl.ServiceUrl", "http://localhost:18765/NCWebgisService.asmx");
            SylarelHistory.Add("EntCl.ServiceUrl", "http://other/NCWebgisService.asmx");
            // The history comes back in the order the entries were added.
            Assert.Equal(new[] { "http://localhost:18765/NCWebgisService.asmx", "http://other/NCWebgisService.asmx" }, EntClUtils.GetServiceURLs());

            // The private static _serverURLs holds addresses taken from parameters. Emptying it
            // and deleting the history leaves only the config list, which holds just the local
            // service address. The finally block restores the field for later tests.
            FieldInfo cache = typeof(EntClUtils).GetField("_serverURLs", BindingFlags.NonPublic | BindingFlags.Static);
            object parameters = cache.GetValue(null);
            cache.SetValue(null, new List<string>());
            File.Delete(History);
            try
            {
                Assert.Equal(new[] { DataTransferTests.ServiceUrl }, EntClUtils.GetServiceURLs());
            }
            finally
            {
                cache.SetValue(null, parameters);
            }
        }

        [Fact]
        public void ARefusedSignInLeavesTheProjectsEmpty()
        {
            Form dialog = OpenOptions(out var closed);
            var clicked = Host.Begin(() =>
            {
                ComboBoxEdit service = Combo(dialog, "cmbServerServiceAddress");
                // Choosing the first address and pressing button 1 starts sign-in, and closing the
                // login dialog refuses it.
                service.SelectedIndex = 0;
                service.PerformClick(service.Properties.Buttons[1]);
                return 0;
            });
            Form login = Host.WaitForm("FrmLogIn");
            Host.Ui(() => login.Close());
            clicked.WaitResult();
            Host.Begin(() =>
            {
                ComboBoxEdit service = Combo(dialog, "cmbServerServiceAddress");
                service.Text = "typed";
                // With an address typed, pressing button 2 empties the text box, while the list
                // keeps the service address first.
                service.PerformClick(service.Properties.Buttons[2]);
                return 0;
            }).WaitResult();
            Host.Ui(() =>
            {
                // A refused sign-in leaves no projects to choose from.
                Assert.Empty(Combo(dialog, "cmbProjects").Properties.Items);
                Assert.Equal("", Combo(dialog, "cmbServerServiceAddress").Text);
                Assert.Equal(DataTransferTests.ServiceUrl, Combo(dialog, "cmbServerServiceAddress").Properties.Items[0]);
                dialog.Close();
            });
            closed.WaitResult();
        }
    }
}
