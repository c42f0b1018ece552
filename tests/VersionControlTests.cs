/*
 * Drives the version control window. It searches replicas by project and version text, toggles
 * confirmation and deletes versions from the list's context menu, and shows an error message for a
 * service it cannot reach. It also checks the two list comparers. The constructor starts the
 * server and signs in. The test first creates four named versions so that the search text VC lists
 * exactly those.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Login.Authentication;
using Sylarel.Data.Filtering;
using Sylarel.Modules.src.VersionControl;
using Sylarel.Topology.Geometries;
using Xunit;
using ZenbeRex.DataTransfer;

namespace Tests
{
    public class VersionControlTests
    {
        /// <summary>
        /// No Settings is given, since these calls don't record a checked-out version.
        /// </summary>
        private readonly SylarelDataTransfer _client = new SylarelDataTransfer { ServiceUrl = DataTransferTests.ServiceUrl };

        public VersionControlTests()
        {
            Host.StartServer();
            Logining.Login("demo", "demo");
        }

        private static void Answer(DialogResult answer)
        {
            // Setting DialogResult on the modal box closes it with that answer.
            Form box = Host.WaitForm("MessageBoxForm");
            Host.Ui(() => box.DialogResult = answer);
        }

        /// <summary>
        /// The list belongs to the window's thread, so its texts are read there.
        /// </summary>
        private static string[] Rows(ListView list, int column)
        {
            return Host.Ui(() => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray());
        }

        [Fact]
        public void SearchConfirmAndDeleteVersions()
        {
            // Each check-out passes its own version name and uses the small triangle at 300 300.
            foreach (string version in new[] { "VCa", "VCb", "VCc", "VCd" })
                _client.CheckOut("Kuzey", "Binalar", Geometry.FromText("POLYGON ((300 300, 310 300, 310 310, 300 300))"), false, OgcSpatialOperatorType.Intersects, true, version, null, false);
            Host.Begin(() => Host.Window.Execute("ENTERPRISE CLIENT VERSION CONTROL"));
            Form window = Host.WaitForm("FrmVersionControl");
            var list = Host.Control<ListView>(window, "lvReplicas");
            Host.Ui(() =>
            {
                Assert.Equal(DataTransferTests.ServiceUrl, Host.Control<ComboBoxEdit>(window, "cmbServerServiceAddress").Properties.Items[0]);
                Host.Control<ComboBoxEdit>(window, "cmbServerServiceAddress").SelectedIndex = 0;
                Host.Control<TextEdit>(window, "txtProjectName").Text = "Kuz";
                Host.Control<TextEdit>(window, "txtVersion").Text = "VC";
                Host.Control<SimpleButton>(window, "btnSearch").PerformClick();
            });
            Assert.Equal(new[] { "VCa", "VCb", "VCc", "VCd" }, Rows(list, 2));
            // Columns 0, 1, 3 and 6 of the first row hold project, template, user and the
            // confirmation text, which starts as Onaylı değil.
            Assert.Equal(new[] { "Kuzey", "Binalar", "demo", "Onaylı değil" }, new[] { 0, 1, 3, 6 }.Select(c => Rows(list, c)[0]));

            var menu = ((ContextMenuStrip)Host.Ui(() => list.ContextMenuStrip)).Items;
            // Menu item 0 toggles the selected row's confirmation: the first press turns it on,
            // the second off, both in the list text and in the server's Confirmed flag.
            Host.Begin(() => { list.Items[0].Selected = true; menu[0].PerformClick(); return 0; });
            CheckOutTests.Message();
            Assert.Equal("Onaylı", Rows(list, 6)[0]);
            Assert.True(_client.GetReplicaCheckOuts("Kuzey", "Binalar", null).Single(r => r.Version == "VCa").Confirmed);
            Host.Begin(() => { menu[0].PerformClick(); return 0; });
            CheckOutTests.Message();
            Assert.Equal("Onaylı değil", Rows(list, 6)[0]);
            Assert.False(_client.GetReplicaCheckOuts("Kuzey", "Binalar", null).Single(r => r.Version == "VCa").Confirmed);

            // Menu item 2 deletes the selected version once the box is answered Yes.
            var deleted = Host.Begin(() => { menu[2].PerformClick(); return 0; });
            Answer(DialogResult.Yes);
            deleted.WaitResult();
            Assert.Equal(new[] { "VCb", "VCc", "VCd" }, Rows(list, 2));

            // VCc is deleted on the server behind the window's back. After menu item 4 removes the
            // other listed versions, only VCc is still shown, and the server holds no VC replica.
            Assert.True(_client.DeleteVersion("Kuzey", "VCc"));
            var deletedAll = Host.Begin(() => { menu[4].PerformClick(); return 0; });
            Answer(DialogResult.Yes);
            deletedAll.WaitResult();
            Assert.Equal(new[] { "VCc" }, Rows(list, 2));
            Assert.DoesNotContain(_client.GetReplicaCheckOuts("Kuzey", "Binalar", null), r => r.Version.StartsWith("VC"));

            Host.Begin(() =>
            {
                // Nothing listens on port 1, so the search ends in a message instead of results.
                Host.Control<ComboBoxEdit>(window, "cmbServerServiceAddress").Text = "http://localhost:1/NCWebgisService.asmx";
                Host.Control<SimpleButton>(window, "btnSearch").PerformClick();
                return 0;
            });
            Assert.NotEmpty(CheckOutTests.Message());
            Host.Ui(window.Close);
        }

        [Fact]
        public void ComparersSortDatesAndTextsBothWays()
        {
            // Read month first, 12/31/2025 comes before 1/2/2026, while the text b comes after a.
            // So the two comparers order the same pair oppositely, and descending flips each sign.
            var older = new ListViewItem(new[] { "b", "12/31/2025" });
            var newer = new ListViewItem(new[] { "a", "1/2/2026" });
            Assert.True(new ListViewItemDateTimeComparer(1, SortOrder.Ascending).Compare(older, newer) < 0);
            Assert.True(new ListViewItemDateTimeComparer(1, SortOrder.Descending).Compare(older, newer) > 0);
            Assert.True(new ListViewItemStringComparer(0, SortOrder.Ascending).Compare(older, newer) > 0);
            Assert.True(new ListViewItemStringComparer(0, SortOrder.Descending).Compare(older, newer) < 0);
        }
    }
}
