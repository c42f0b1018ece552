/*
 * Tests the operators of the enterprise client provider by driving them through a shared UI host.
 * New looks up an operator prototype by type and clones it, and Pick answers a modal pick dialog
 * from the test thread. Runs go through Host.Begin when a dialog must be answered and through
 * Host.Ui otherwise, and results are read from the operator's output table. The tests change
 * static state (login, CmbProject.projects, prototype variables), so each one resets what later
 * tests read.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Login.Authentication;
using Sylarel.Host;
using Sylarel.Interop;
using Sylarel.Interop.NMath;
using Sylarel.Modules.src.Operators;
using Sylarel.Modules.src.Operators.CustomEditors;
using Sylarel.Workflow;
using Xunit;
using ZenbeRex.DataTransfer;

namespace Tests
{
    public class WorkflowTests
    {
        private static ISylarelOperatorProvider Provider
        {
            // Single throws unless exactly one registered provider is of this type.
            get { return SylarelWorkflowFactory._WorkflowManager.Providers.Single(p => p is EnterpriseClientOperatorProvider); }
        }

        internal static ISylarelOperator New<T>() where T : ISylarelOperator
        {
            // Makes a round trip to the UI thread through the host window before the provider's
            // operator list is read.
            Host.Ui(() => Host.Window.Text);
            var operators = Provider.Operators;
            // The collection offers Count and GetItem instead of enumeration, so indexes are
            // projected. Single requires exactly one prototype of T, and Clone keeps tests from
            // editing the prototype itself.
            return Enumerable.Range(0, operators.Count).Select(operators.GetItem).OfType<T>().Single().Clone();
        }

        /// <summary>Answers the open pick dialog with the coordinates.</summary>
        internal static void Pick(string coordinates)
        {
            // Blocks until the dialog appears. Setting DialogResult closes the modal dialog and
            // lets the running operator continue.
            Form pick = Host.WaitForm("PickDialog");
            Host.Ui(() =>
            {
                Host.Control<TextBox>(pick, "txtCoordinates").Text = coordinates;
                pick.DialogResult = DialogResult.OK;
            });
        }

        [Fact]
        public void ProviderOffersThreeOperatorsAndClonesKeepValues()
        {
            Assert.Equal("Sylarel Void", Provider.DataTypes.GetItem(0).Name);
            var operators = Enumerable.Range(0, Provider.Operators.Count).Select(Provider.Operators.GetItem).ToList();
            Assert.Equal(new[] { "{E9562086-E30A-4D29-BF8C-64171E08C253}", "{FD1FB1B5-F273-48AD-8BD9-167B8B70DF92}", "{3EF3DFE4-2872-4222-8D4C-ABDD3FA67A06}" }, operators.Select(o => o.GUID));
            Assert.All(operators, o => Assert.Equal(Provider.GUID, o.ProviderGUID));
            Assert.Equal("Sylarel Enterprise Client Operatörleri/Geometri Seç", operators[2].Style.Caption);

            // This writes to the prototype, not a clone, so the value is reset to null below,
            // keeping later clones free of it.
            operators[0].Variables[1].Value = "http://server/NCWebgisService.asmx";
            ISylarelOperator clone = operators[0].Clone();
            Assert.IsType<CheckOutOperator>(clone);
            Assert.Equal("http://server/NCWebgisService.asmx", clone.Variables[1].Value);
            operators[0].Variables[1].Value = null;
        }

        /// <summary>
        /// Mode 0 closes the picked ring by repeating its first point. Mode 1 returns World
        /// (0,0,80,50) as the ring 0 0, 0 50, 80 50, 80 0, 0 0. Mode 2 does the same with Limits.
        /// </summary>
        [Theory]
        [InlineData(0, "POLYGON ((10 10, 90 10, 90 90, 10 90, 10 10))")]
        [InlineData(1, "POLYGON ((0 0, 0 50, 80 50, 80 0, 0 0))")]
        [InlineData(2, "POLYGON ((0 0, 0 200, 200 200, 200 0, 0 0))")]
        public void SelectGeometryPutsTheGeometryIntoItsOutput(int selection, string expected)
        {
            ISylarelOperator select = New<SelectGeometryOperator>();
            select.Variables[3].Value = selection;
            Host.Ui(() =>
            {
                SylarelApplication.Current.Sylarel.New(Path.Combine(Path.GetTempPath(), "select.ncz"));
                SylarelApplication.Current.Sylarel.World = new WorldType(0, 0, 80, 50);
                SylarelApplication.Current.Sylarel.Limits = new WorldType(0, 0, 200, 200);
            });
            // The run starts asynchronously so this thread can answer the dialog, which only mode
            // 0 opens.
            var run = Host.Begin(select.Run);
            if (selection == 0) Pick("10 10, 90 10, 90 90, 10 90");
            Assert.True(run.WaitResult().Success);
            var table = (DataTable)select.Output.DataCollection.Single();
            Assert.Equal(expected, table.Rows.Cast<DataRow>().Single()["GEOMETRY"]);
        }

        [Fact]
        public void ManyPicksUntilCancelAndAMissingBaseMapStops()
        {
            ISylarelOperator select = New<SelectGeometryOperator>();
            select.Variables[0].Value = 0;
            select.Variables[1].Value = 0;
            var run = Host.Begin(select.Run);
            Pick("1 2");
            Pick("3 4");
            Form pick = Host.WaitForm("PickDialog");
            Host.Ui(() => pick.DialogResult = DialogResult.Cancel);
            Assert.True(run.WaitResult().Success);
            // Each accepted pick becomes one POINT row in pick order, and a cancel ends the loop
            // while the run still succeeds.
            Assert.Equal(new[] { "POINT (1 2)", "POINT (3 4)" }, ((DataTable)select.Output.DataCollection.Single()).Rows.Cast<DataRow>().Select(r => r["GEOMETRY"]));

            select.Variables[2].Value = "no-such-base-map.ncz";
            // Runs synchronously, since the missing file fails the run before any dialog opens.
            ISylarelRunResult result = Host.Ui(select.Run);
            Assert.False(result.Success);
            Assert.StartsWith("Altlık dosyası bulunamadı.", result.Message);
        }

        [Fact]
        public void AWorkflowFileRestoresCheckOutWithoutCallingItsHandlers()
        {
            ISylarelOperator checkOut = New<CheckOutOperator>();
            checkOut.Variables[1].Value = "http://server/NCWebgisService.asmx";
            checkOut.Variables[3].Value = "Merkez";
            checkOut.Variables[4].Value = "Parseller";
            var workflow = new SylarelWorkflow();
            workflow.Operators.Add(New<SelectGeometryOperator>());
            workflow.Operators.Add(checkOut);
            string file = Path.Combine(Path.GetTempPath(), "checkout.NWFX");
            workflow.Save(file);

            // Logging out and presetting the list means any handler that signed in or refilled
            // projects during loading would replace the instance, which Assert.Same would catch.
            Logining.Logout();
            var projects = new[] { new Project("kept") };
            CmbProject.projects = projects;
            WorkflowWindow window = Host.Ui(() => new WorkflowWindow(file));
            ISylarelOperator loaded = window.Workflow.Operators[1];
            // Variables 1, 3 and 4 must come back from the saved file unchanged.
            Assert.Equal(new object[] { "http://server/NCWebgisService.asmx", "Merkez", "Parseller" }, new[] { 1, 3, 4 }.Select(i => loaded.Variables[i].Value));
            Assert.Same(projects, CmbProject.projects);
            Host.Ui(window.Dispose);
        }

        [Fact]
        public void ChoosingAServiceInItsEditorSignsInAndFillsTheProjects()
        {
            // The local server lets the demo login succeed and supplies the project list.
            Host.StartServer();
            Logining.Login("demo", "demo");
            CmbProject.projects = null;
            ISylarelOperator checkOut = New<CheckOutOperator>();
            // ShowDialog blocks, so it runs asynchronously and the test thread finds the dialog by
            // name.
            Host.Begin(() => new VariablesDialog(checkOut).ShowDialog(Host.Window));
            Form dialog = Host.WaitForm("VariablesDialog");
            Host.Ui(() =>
            {
                var service = (ComboBoxEdit)dialog.Controls.Find("var1", true).Single();
                // Selecting the first service signs in and fills the shared project list.
                service.SelectedIndex = 0;
                Assert.Equal(new[] { "Merkez", "Kuzey" }, CmbProject.projects.Select(p => p.Name));
                CmbProject.projects = null;
                // Clicking editor button 1 must leave the cleared list null.
                service.PerformClick(service.Properties.Buttons[1]);
                Assert.Null(CmbProject.projects);
                var typed = new KeyPressEventArgs('x');
                // OnKeyPress is protected, so it is called through reflection on the inner
                // ComboBox. Handled being true shows that typed characters are rejected.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog.Controls.Find("var2", true).Single().Controls.OfType<ComboBox>().Single(), new object[] { typed });
                Assert.True(typed.Handled);
                dialog.Close();
            });
            // After closing, variable 1 holds the test server's service URL.
            Assert.Equal(DataTransferTests.ServiceUrl, checkOut.Variables[1].Value);
        }
    }
}
