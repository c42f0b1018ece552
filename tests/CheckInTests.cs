/*
 * Tests the check-in side of the data transfer module. Most tests check out Kuzey/Binalar through
 * the check-out operator, edit the version's data file directly as DataSet XML, then run the
 * check-in operator. They then assert on its result, on the drawing's version state, on the
 * server's template file or on the text of the message box it raised. Runs that raise a message
 * box are started with Host.Begin, and the box is read and closed with CheckOutTests.Message
 * before the result is awaited; runs read through Host.Ui take their message from the returned
 * result. The changes-dialog test works on the transfer client instead, making two check-outs over
 * one area so that one version's send reports the other as a conflict.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Login.Authentication;
using Sylarel.Interop;
using Sylarel.Modules.src.Operators;
using Sylarel.Workflow;
using Xunit;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;

namespace Tests
{
    public class CheckInTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test calls
        /// Host.SignedInWithNewDrawing afresh and keeps the folder it returns.
        /// </summary>
        private readonly string _folder = Host.SignedInWithNewDrawing();

        /// <summary>Checks out Kuzey/Binalar around the Kütüphane and gives the version's data file.</summary>
        private string CheckOut()
        {
            // The area is a 40 by 40 square from (5,55) to (45,95).
            ISylarelOperator op = CheckOutTests.CheckOutOperator(_folder, "POLYGON ((5 55, 45 55, 45 95, 5 95, 5 55))");
            op.Variables[7].Value = true;
            Assert.True(Host.Begin(op.Run).WaitResult().Success);
            // The data file is found through the drawing's first connection by cutting off the
            // "Data Source=" prefix, so "Data Source=C:\in\V1\V1.mdb" gives "C:\in\V1\V1.mdb".
            return SylarelApplication.Current.Sylarel.ConnectionManager.Connections[0].ConnectionString.Substring("Data Source=".Length);
        }

        /// <summary>
        /// Reads the file with its schema so that BINA keeps its primary key, which Rows.Find
        /// needs, and writes it back with the schema as well.
        /// </summary>
        private static void Edit(string mdb, Action<DataTable> edit)
        {
            var data = new DataSet();
            data.ReadXml(mdb, XmlReadMode.ReadSchema);
            edit(data.Tables["BINA"]);
            data.WriteXml(mdb, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Only Variables[1] is set, to the autoConfirm flag; the other variables stay as
        /// WorkflowTests.New leaves them.
        /// </summary>
        private static ISylarelOperator CheckInOperator(bool autoConfirm)
        {
            ISylarelOperator op = WorkflowTests.New<CheckInOperator>();
            op.Variables[1].Value = autoConfirm;
            return op;
        }

        [Fact]
        public void OperatorSendsTheEditsAndCommitsTheVersion()
        {
            Edit(CheckOut(), t => t.Rows.Find(3)["KAT"] = 4);
            ISylarelRunResult result = Host.Begin(CheckInOperator(true).Run).WaitResult();
            Assert.True(result.Success, result.Message);
            Assert.True(SylarelApplication.Current.Sylarel.Version.IsCommitted);
            var server = new DataSet();
            server.ReadXml(Path.Combine(Host.DataFolder, "Kuzey", "Binalar.xml"), XmlReadMode.ReadSchema);
            Assert.Equal(4, server.Tables["BINA"].Rows.Find(3)["KAT"]);
        }

        [Fact]
        public void ChangesDialogShowsRecordsValuesAndConflicts()
        {
            // Goes through the transfer client with default settings rather than through the
            // operators.
            var client = new SylarelDataTransfer { ServiceUrl = DataTransferTests.ServiceUrl, Settings = new EntClSettings() };
            const string area = "POLYGON ((110 110, 190 110, 190 190, 110 190, 110 110))";
            // Both versions are checked out over the same square, 80 by 80 from (110,110) to
            // (190,190), so both can edit PARSEL row 4.
            DataSet mine = DataTransferTests.CheckOut(client, area, out string myVersion);
            DataSet theirs = DataTransferTests.CheckOut(client, area, out string theirVersion);
            theirs.Tables["PARSEL"].Rows.Find(4)["ADA"] = "500";
            // Their version sets ADA of row 4 to 500 and is checked in first, passing the
            // conflicts its own send reported; my version then edits the same row, so my send
            // finds theirs.
            Assert.True(client.CheckIn("Merkez", "Parseller", theirVersion, DataTransferTests.Send(client, theirs, theirVersion).ConflictVersions));
            mine.Tables["PARSEL"].Rows.Find(4)["ADA"] = "600";
            mine.Tables["PARSEL"].Rows.Find(4)["GEOMETRY"] = "POLYGON ((100 100, 200 100, 200 150, 100 150, 100 100))";
            ChangeInfo changes = DataTransferTests.Send(client, mine, myVersion);

            Host.Ui(() =>
            {
                // The tree's first root holds my changes grouped by table and record, and the
                // second root the conflicting versions; "PARSEL (1)" counts one changed record.
                using (var form = new FrmChanges(changes))
                {
                    form.Show(Host.Window);
                    var tree = Host.Control<TreeView>(form, "cntChangesTree");
                    var list = Host.Control<ListView>(form, "cntChangesList");
                    TreeNode record = tree.Nodes[0].Nodes[0].Nodes[0];
                    Assert.Equal("PARSEL (1)", tree.Nodes[0].Nodes[0].Text);
                    Assert.Equal("Değiştirildi", record.Text);
                    tree.SelectedNode = record;
                    ListViewItem ada = list.Items.Cast<ListViewItem>().Single(i => i.Text == "ADA");
                    // Each list row gives a column with its old value and then its new one: ADA
                    // went from 102 to 600.
                    Assert.Equal(new[] { "102", "600" }, new[] { ada.SubItems[1].Text, ada.SubItems[2].Text });
                    ListViewItem areaRow = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Alan");
                    // The Alan row compares the two geometries' areas: 10000 before, and 5000
                    // after, since the new polygon is 100 by 50.
                    Assert.Equal(new[] { "10000", "5000" }, new[] { areaRow.SubItems[1].Text, areaRow.SubItems[2].Text });

                    TreeNode conflict = tree.Nodes[1].Nodes[0];
                    Assert.Equal(theirVersion, conflict.Text);
                    conflict.Expand();
                    Assert.Equal("PARSEL (1)", conflict.Nodes[0].Text);
                    conflict.Nodes[0].Expand();
                    tree.SelectedNode = conflict.Nodes[0].Nodes[0];
                    ada = list.Items.Cast<ListViewItem>().Single(i => i.Text == "ADA");
                    // Under a conflict the first value is what the other version wrote, 500, and
                    // the second is mine, 600.
                    Assert.Equal(new[] { "500", "600" }, new[] { ada.SubItems[1].Text, ada.SubItems[2].Text });
                    tree.SelectedNode = record;
                    // With my record selected again, the show-current button must highlight my new
                    // geometry, the same WKT written at the start of the test.
                    Host.Control<Button>(form, "btnShowCurrent").PerformClick();
                    Assert.Equal("POLYGON ((100 100, 200 100, 200 150, 100 150, 100 100))", SylarelApplication.Current.Highlighted);
                }
            });
        }

        [Fact]
        public void InvalidGeometryInTheLayersIsRefused()
        {
            // The edges (10,60)-(40,90) and (40,60)-(10,90) cross at (25,75), so this polygon is a
            // self-intersecting bow-tie and not a valid geometry.
            Edit(CheckOut(), t => t.Rows.Find(3)["GEOMETRY"] = "POLYGON ((10 60, 40 90, 40 60, 10 90, 10 60))");
            var run = Host.Begin(CheckInOperator(false).Run);
            Assert.StartsWith("Projenizde hatalı geometriler bulunmaktadır.", CheckOutTests.Message());
            Assert.False(run.WaitResult().Success);
            Assert.False(SylarelApplication.Current.Sylarel.Version.IsCommitted);
        }

        [Fact]
        public void InvalidGeometryInAnyInputTableStopsTheOperator()
        {
            // The drawing only gets default settings; no check-out is made in this test.
            Host.Ui(() => EntClSettings.SaveToActiveNCZ(new EntClSettings()));
            ISylarelOperator op = CheckInOperator(false);
            // The first input is a valid unit square and the second the bow-tie used above, so the
            // refusal must come from a table other than the first.
            op.Inputs[0].DataCollection.Add(CheckOutTests.Area("POLYGON ((0 0, 1 0, 1 1, 0 1, 0 0))"));
            op.Inputs[0].DataCollection.Add(CheckOutTests.Area("POLYGON ((10 60, 40 90, 40 60, 10 90, 10 60))"));
            Assert.StartsWith("Projenizde hatalı geometriler bulunmaktadır.", Host.Ui(op.Run).Message);
        }

        [Fact]
        public void NoChangeIsReported()
        {
            // Check-out without any edit, so the data file still holds exactly the rows checked
            // out.
            CheckOut();
            var run = Host.Begin(CheckInOperator(false).Run);
            Assert.Equal("Sürüme ait değişiklik bulunamadı.", CheckOutTests.Message());
            Assert.False(run.WaitResult().Success);
        }

        [Fact]
        public void AMissingBeforeCheckInWorkflowStops()
        {
            CheckOut();
            EntClSettings settings = EntClSettings.GetFromActiveNCZ();
            // Points the before-check-in workflow setting at a file that is never created in the
            // test's folder.
            settings.FileBeforeCheckIn = Path.Combine(_folder, "missing.NWFX");
            EntClSettings.SaveToActiveNCZ(settings);
            ISylarelRunResult result = Host.Ui(CheckInOperator(false).Run);
            Assert.StartsWith("İş akışı dosyası bulunamadı.", result.Message);
        }

        [Fact]
        public void WithoutAnOpenVersionNothingIsSent()
        {
            Host.Ui(() =>
            {
                // The drawing gets a data connection and empty settings but never a checked-out
                // version, so the check-in must stop with the message below.
                SylarelApplication.Current.Sylarel.ConnectionManager.Connections.Add(new DataConnection { ConnectionString = "Data Source=" + Path.Combine(_folder, "x.mdb") });
                EntClSettings.SaveToActiveNCZ(new EntClSettings());
            });
            Assert.Equal("Tanımsız proje!", Host.Ui(CheckInOperator(false).Run).Message);
        }
    }
}
