/*
 * Tests the check-out side of the data transfer module. It covers the operator alone or after a
 * geometry selection, the command that takes its settings from another drawing file, the conflict
 * dialog, a missing base map and the client's handling of the downloaded archive. A successful
 * check-out is expected to leave the drawing saved as <incoming>/<version>/<version>.NCZ,
 * connected to the .mdb beside it, with project and version kept in its settings. The archive
 * tests swap the data server for a small local listener that answers with whatever download bytes
 * the test gives and is closed when the run ends.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Login.Authentication;
using Sylarel.Data;
using Sylarel.Interop;
using Sylarel.Modules.src.Operators;
using Sylarel.Workflow;
using Xunit;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;

namespace Tests
{
    public class CheckOutTests
    {
        /// <summary>
        /// Each test's incoming folder comes from its own call of Host.SignedInWithNewDrawing, as
        /// xUnit builds a new instance per test.
        /// </summary>
        private readonly string _incoming = Host.SignedInWithNewDrawing();

        internal static SpatialTable Area(string wkt)
        {
            // The table's only column is the spatial geometry column and its one row holds the WKT
            // text, so Area("POLYGON ((0 0, 1 0, 1 1, 0 1, 0 0))") is a single unit square.
            var table = new SpatialTable();
            table.Columns.Add(SpatialTable.GeometryColumn);
            table.Rows.Add(wkt);
            return table;
        }

        /// <summary>A Check Out operator on Kuzey/Binalar, with the area (if any) as its input.</summary>
        internal static ISylarelOperator CheckOutOperator(string incoming, string area)
        {
            // Variables 0, 1, 3 and 4 get the incoming folder, the service URL, the project and
            // the template; Variables[2] and the rest stay as WorkflowTests.New leaves them.
            ISylarelOperator op = WorkflowTests.New<CheckOutOperator>();
            op.Variables[0].Value = incoming;
            op.Variables[1].Value = DataTransferTests.ServiceUrl;
            op.Variables[3].Value = "Kuzey";
            op.Variables[4].Value = "Binalar";
            if (area != null) op.Inputs[0].DataCollection.Add(Area(area));
            return op;
        }

        /// <summary>Closes the open FormMessage and gives its text.</summary>
        internal static string Message()
        {
            // Blocks until a form named FormMessage is open, then reads its text and closes it on
            // the UI thread.
            Form message = Host.WaitForm("FormMessage");
            return Host.Ui(() => { string text = Host.Control<TextBox>(message, "txtMessage").Text; message.Close(); return text; });
        }

        [Fact]
        public void OperatorChecksOutIntoTheIncomingFolderAndOpensTheVersion()
        {
            var workflow = new SylarelWorkflow();
            workflow.Operators.Add(WorkflowTests.New<SelectGeometryOperator>());
            // The selection operator runs first with Variables[3] set to 1; the check-out after it
            // gets no area input of its own.
            workflow.Operators[0].Variables[3].Value = 1;
            workflow.Operators.Add(CheckOutOperator(_incoming, null));
            // The world from (0,0) to (50,50) is checked again after the check-out has switched
            // the drawing to a new file.
            Host.Ui(() => SylarelApplication.Current.Sylarel.World = new Sylarel.Interop.NMath.WorldType(0, 0, 50, 50));
            Assert.True(Host.Begin(() => workflow.Run(0, true, false, false)).WaitResult().Success);

            SylarelDrawing drawing = SylarelApplication.Current.Sylarel;
            string version = drawing.Version.Name;
            // For version V1 the drawing must now be <incoming>\V1\V1.NCZ, with V1.mdb beside it
            // as its only connection.
            Assert.Equal(Path.Combine(_incoming, version, version + ".NCZ"), Path.GetFullPath(drawing.FileName));
            string mdb = Path.Combine(_incoming, version, version + ".mdb");
            Assert.Equal("Data Source=" + mdb, drawing.ConnectionManager.Connections.Single().ConnectionString);
            var data = new DataSet();
            data.ReadXml(mdb, XmlReadMode.ReadSchema);
            // The data file read with its schema must hold only the Okul row of BINA.
            Assert.Equal(new[] { "Okul" }, data.Tables["BINA"].Rows.Cast<DataRow>().Select(r => r["AD"]));
            Assert.Equal("Kuzey", EntClSettings.GetFromActiveNCZ().Project.Name);
            Assert.Equal(version, EntClSettings.GetFromActiveNCZ().CheckOutVersion);
            Assert.True(File.Exists(drawing.FileName));
            Assert.Equal(0, drawing.World.Cll.X);
            Assert.Equal(50, drawing.World.Cur.Y);

            Assert.False(Host.Ui(CheckOutOperator(_incoming, "POLYGON ((0 0, 5 0, 5 5, 0 0))").Run).Success);
        }

        [Fact]
        public void CommandChecksOutWithTheSettingsOfADrawingFile()
        {
            string file = Path.Combine(_incoming, "settings.ncz");
            Host.Ui(() =>
            {
                // The settings name Kuzey/Binalar, a base map that does not exist and the incoming
                // folder with a trailing separator. They are saved into settings.ncz and another
                // drawing is then made active, so the command can reach them only through the file
                // path it is given.
                var settings = new EntClSettings(DataTransferTests.ServiceUrl, new Project("Kuzey"), new Template("Binalar") { BaseMap = "no-such-base-map.ncz" }) { InComingDirectory = _incoming + Path.DirectorySeparatorChar };
                SylarelApplication.Current.Sylarel.New(file);
                EntClSettings.SaveToActiveNCZ(settings);
                SylarelApplication.Current.Sylarel.Save();
                SylarelApplication.Current.Sylarel.New(Path.Combine(_incoming, "other.ncz"));
            });
            // Started with Host.Begin so the test can go on to give the area with
            // WorkflowTests.Pick, the square from (60,60) to (95,95), while the command waits.
            var command = Host.Begin(() => Host.Window.Execute("ENTERPRISE CLIENT CHECKOUT " + file + "|"));
            WorkflowTests.Pick("60 60, 95 60, 95 95, 60 95");
            // The command's result is the text Success rather than a run result.
            Assert.Equal("Success", command.WaitResult());
            string version = SylarelApplication.Current.Sylarel.Version.Name;
            Assert.True(File.Exists(Path.Combine(_incoming, version, version + ".mdb")));
        }

        [Fact]
        public void CancellingTheConflictDialogStops()
        {
            // The first check-out covers the square from (55,55) to (58,58); a new drawing then
            // replaces the one it opened.
            Assert.True(Host.Begin(CheckOutOperator(_incoming, "POLYGON ((55 55, 58 55, 58 58, 55 58, 55 55))").Run).WaitResult().Success);
            Host.Ui(() => SylarelApplication.Current.Sylarel.New(Path.Combine(_incoming, "again.ncz")));
            // The second square, from (56,56) to (57,57), lies inside the first, so the two areas
            // overlap and the conflict dialog lists exactly one version.
            var run = Host.Begin(CheckOutOperator(_incoming, "POLYGON ((56 56, 57 56, 57 57, 56 57, 56 56))").Run);
            Form conflict = Host.WaitForm("FrmConflictReplicas");
            Assert.Equal(1, Host.Ui(() => Host.Control<ListView>(conflict, "cntList").Items.Count));
            Host.Ui(() => conflict.CancelButton.PerformClick());
            Assert.False(run.WaitResult().Success);
            Assert.True(SylarelApplication.Current.Sylarel.Version.IsEmpty);
        }

        [Fact]
        public void AMissingBaseMapStops()
        {
            var transfer = new SylarelDataTransfer { ServiceUrl = DataTransferTests.ServiceUrl, Settings = new EntClSettings(DataTransferTests.ServiceUrl, new Project("Kuzey"), new Template("Binalar") { BaseMap = "no-such-base-map.ncz" }) };
            // Unlike the command test above, this calls DoCheckout directly and expects the base
            // map that does not exist to stop it.
            ISylarelRunResult result = Host.Ui(() => ClientOperations.DoCheckout(transfer));
            Assert.StartsWith("Altlık dosyası bulunamadı.", result.Message);
        }

        /// <summary>A server answering a check-out with the download given.</summary>
        private static Task<ISylarelRunResult> CheckOutWithDownload(string incoming, byte[] download)
        {
            // The listener and the client's ServiceUrl below share the fixed port 18766; if
            // another process holds it, Start throws.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:18766/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // An HttpListenerException from GetContext ends the serving task.
                    try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
                    // Only the last path segment picks the answer, so the NCWebgisService.asmx
                    // part of the client's URL is ignored. Download returns the given bytes,
                    // GetReplicaCheckOuts an empty replica list and GetProjectProjection an empty
                    // projection. Any other method gets a check-out of version G1 whose download
                    // URL points back to this listener.
                    string method = c.Request.Url.AbsolutePath.Split('/').Last();
                    byte[] body = method == "Download" ? download : Encoding.UTF8.GetBytes(method == "GetReplicaCheckOuts" ? "<Replicas />"
                        : method == "GetProjectProjection" ? "<Projection />" : "<CheckOut Version=\"G1\" DownloadURL=\"http://localhost:18766/Download?version=G1\" />");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });
            var transfer = new SylarelDataTransfer { ServiceUrl = "http://localhost:18766/NCWebgisService.asmx", Settings = new EntClSettings(null, new Project("P"), new Template("T")) { InComingDirectory = incoming + Path.DirectorySeparatorChar } };
            // The check-out area is set on the settings directly, a triangle with corners (0,0),
            // (1,0) and (1,1).
            transfer.Settings.CheckOutGeometry = Sylarel.Topology.Geometries.Geometry.FromText("POLYGON ((0 0, 1 0, 1 1, 0 0))");
            var run = Host.Begin(() => ClientOperations.DoCheckout(transfer));
            // The listener is closed once the run completes, whatever its outcome, and the task is
            // returned without waiting.
            run.ContinueWith(t => listener.Close());
            return run;
        }

        [Fact]
        public void AnArchiveEntryLeadingOutOfTheFolderIsRefused()
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("../../evil.txt").Open())) writer.Write("x");
            var run = CheckOutWithDownload(_incoming, zip.ToArray());
            Assert.StartsWith("Invalid archive entry name", Message());
            Assert.False(run.WaitResult().Success);
            Assert.False(File.Exists(Path.Combine(_incoming, "evil.txt")));
        }

        [Fact]
        public void AGzipDownloadIsExtracted()
        {
            var gzip = new MemoryStream();
            // Gzip-compresses the 14 ASCII bytes of <NewDataSet />.
            using (var writer = new GZipStream(gzip, CompressionMode.Compress, true)) writer.Write(Encoding.ASCII.GetBytes("<NewDataSet />"), 0, 14);
            // A gzip header is ten bytes long. The zero-terminated name G1.mdb is spliced in right
            // after it, and setting the flag byte at index 3 to 8 marks that such a file name
            // follows the header.
            var named = gzip.ToArray().Take(10).Concat(Encoding.ASCII.GetBytes("G1.mdb\0")).Concat(gzip.ToArray().Skip(10)).ToArray();
            named[3] = 8;
            Assert.True(CheckOutWithDownload(_incoming, named).WaitResult().Success);
            // The extracted file must be <incoming>\G1\G1.mdb and hold the decompressed text
            // unchanged.
            Assert.Equal("<NewDataSet />", File.ReadAllText(Path.Combine(_incoming, "G1", "G1.mdb")));
        }
    }
}
