/*
 * Exercises the data transfer client against the local data server that Host starts: listing
 * projects and templates, checking out an area, getting the changes of an edited copy, checking
 * them in, conflicts between versions, server errors, and settings kept in the active drawing.
 * CheckOut and Send are helpers that other test classes also call. CheckOut downloads the zipped
 * data set of a new version. Send writes an edited data set to a temp file and asks the server for
 * its changes. The constructor starts the server and signs in as demo, so every test's calls are
 * made signed in.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml;
using Login.Authentication;
using Sylarel.Data.Filtering;
using Sylarel.Interop;
using Sylarel.Modules.src.Utils.Users;
using Sylarel.Topology.Geometries;
using Xunit;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;

namespace Tests
{
    public class DataTransferTests
    {
        /// <summary>
        /// The port matches the one Host.StartServer gives the DataServer, and VersionControlTests
        /// and OptionsTests reuse this constant.
        /// </summary>
        internal const string ServiceUrl = "http://localhost:18765/NCWebgisService.asmx";
        /// <summary>
        /// Settings is given here so that CheckOut can record the checked-out version on it, which
        /// ChecksOutTheRowsOfTheArea reads back.
        /// </summary>
        private readonly SylarelDataTransfer _client = new SylarelDataTransfer { ServiceUrl = ServiceUrl, Settings = new EntClSettings() };

        public DataTransferTests()
        {
            // Only the first call does any work, so all test classes share one server and one
            // copied data folder for the whole run.
            Host.StartServer();
            Logining.Login("demo", "demo");
        }

        /// <summary>Checks out the area, downloads the version's data file and returns it.</summary>
        internal static DataSet CheckOut(SylarelDataTransfer client, string wkt, out string version)
        {
            // The area is Merkez/Parseller rows intersecting the WKT. VersionControlTests passes
            // its own version names where null stands here, and the version used is read back from
            // the result.
            CheckOutResult result = client.CheckOut("Merkez", "Parseller", Geometry.FromText(wkt), false, OgcSpatialOperatorType.Intersects, true, null, null, false);
            version = result.Version;
            // The download URL already carries a query string, so the GZip flag is appended with
            // an ampersand; the archive is read in memory without touching disk.
            using (var zip = new ZipArchive(new MemoryStream(new WebClient().DownloadData(result.DownloadURL + "&GZip=1"))))
            {
                // Single throws unless the archive holds exactly one entry, and that entry must be
                // named after the version with an .mdb ending.
                Assert.Equal(version + ".mdb", zip.Entries.Single().FullName);
                var data = new DataSet();
                // The entry is read as DataSet XML with its schema, so keys and column types come
                // back and Rows.Find works in the tests.
                data.ReadXml(zip.Entries[0].Open(), XmlReadMode.ReadSchema);
                return data;
            }
        }

        internal static ChangeInfo Send(SylarelDataTransfer client, DataSet data, string version)
        {
            // Uses the same name as the downloaded entry; a second Send for the same version
            // overwrites the file.
            string file = Path.Combine(Path.GetTempPath(), version + ".mdb");
            data.WriteXml(file, XmlWriteMode.WriteSchema);
            return client.GetChanges("Merkez", "Parseller", version, CompressionHelper.CompressData(file));
        }

        [Fact]
        public void ListsProjectsAndTemplates()
        {
            // An empty filter lists both projects in the server's order, while the filter uz
            // leaves only Kuzey.
            Assert.Equal(new[] { "Merkez", "Kuzey" }, _client.GetProjects("").Select(p => p.Name));
            Assert.Equal(new[] { "Kuzey" }, _client.GetProjects("uz").Select(p => p.Name));
            Template template = _client.GetTemplates("Merkez").Single();
            Assert.Equal("Parseller", template.Name);
            // BaseMap is a local path, and the file must exist on this machine.
            Assert.True(File.Exists(template.BaseMap));
            Assert.Null(_client.GetProjectProjection("Merkez"));
        }

        [Fact]
        public void ChecksOutTheRowsOfTheArea()
        {
            // The square from 10 to 90 holds only parcel 1.
            DataSet data = CheckOut(_client, "POLYGON ((10 10, 90 10, 90 90, 10 90, 10 10))", out string version);
            Assert.Equal(version, _client.Settings.CheckOutVersion);
            Assert.Equal(new[] { "1" }, data.Tables["PARSEL"].Rows.Cast<DataRow>().Select(r => r["OBJECTID"].ToString()));
            // The small triangle from 50 50 to 60 60 lies inside the checked-out square, so the
            // new replica is found there; the triangle at 300 300 lies outside, so the replica is
            // not.
            ReplicaInfo replica = _client.GetReplicaCheckOuts("Merkez", "Parseller", Geometry.FromText("POLYGON ((50 50, 60 50, 60 60, 50 50))")).Single(r => r.Version == version);
            Assert.Equal("demo", replica.UserName);
            Assert.DoesNotContain(_client.GetReplicaCheckOuts("Merkez", "Parseller", Geometry.FromText("POLYGON ((300 300, 310 300, 310 310, 300 300))")), r => r.Version == version);
        }

        [Fact]
        public void ChangesOfAnEditedFileThenCheckIn()
        {
            // The wider area, with x from 10 to 190, brings in parcels 1 and 2, which are edited
            // and deleted below.
            DataSet data = CheckOut(_client, "POLYGON ((10 10, 190 10, 190 90, 10 90, 10 10))", out string version);
            DataTable parcels = data.Tables["PARSEL"];
            parcels.Rows.Find(1)["ADA"] = "201";
            parcels.Rows.Find(2).Delete();
            // Values go in column order, and the new row 9 spans x 300 to 400, outside the
            // checked-out area.
            parcels.Rows.Add(9, "301", "5", "POLYGON ((300 0, 400 0, 400 100, 300 100, 300 0))");

            ChangeInfo changes = Send(_client, data, version);
            Assert.True(changes.HasChange);
            Assert.False(changes.HasConflict);
            // Each changed table is a Table element holding Record elements. A Record has a
            // RowState, the new values, an Original child with the old values and GML geometry,
            // and a key column flagged Primary.
            XmlElement table = changes.ChangesXML.DocumentElement["Table"];
            Assert.Equal("PARSEL", table.GetAttribute("Name"));
            XmlNode modified = table.SelectSingleNode("Record[@RowState='Modified']");
            Assert.Equal("201", modified["ADA"].InnerText);
            Assert.Equal("101", modified["Original"]["ADA"].InnerText);
            Assert.Equal("true", modified["OBJECTID"].GetAttribute("Primary"));
            // The original geometry of parcel 1 has an area of 10000, a 100 by 100 square.
            Assert.Equal(10000, Sylarel.Topology.IO.GML2.GMLReader.Read(modified["Original"]["gml:Geometry"].InnerXml).Area);
            Assert.Equal("2", table.SelectSingleNode("Record[@RowState='Deleted']/OBJECTID").InnerText);
            Assert.Equal("9", table.SelectSingleNode("Record[@RowState='Added']/OBJECTID").InnerText);

            // The conflict versions from GetChanges, here none, are handed back on check-in, which
            // writes into Parseller.xml under the server's data folder.
            Assert.True(_client.CheckIn("Merkez", "Parseller", version, changes.ConflictVersions));
            var server = new DataSet();
            server.ReadXml(Path.Combine(Host.DataFolder, "Merkez", "Parseller.xml"), XmlReadMode.ReadSchema);
            DataTable stored = server.Tables["PARSEL"];
            Assert.Equal("201", stored.Select("OBJECTID = 1")[0]["ADA"]);
            Assert.Empty(stored.Select("OBJECTID = 2"));
            Assert.Single(stored.Select("OBJECTID = 9"));
            // Checking the same version in a second time is refused and returns false.
            Assert.False(_client.CheckIn("Merkez", "Parseller", version, null));
        }

        [Fact]
        public void AVersionCheckedInMeanwhileConflicts()
        {
            // Two check-outs of the same area give two versions that both hold parcel 3.
            DataSet mine = CheckOut(_client, "POLYGON ((0 110, 90 110, 90 190, 0 190, 0 110))", out string myVersion);
            DataSet theirs = CheckOut(_client, "POLYGON ((0 110, 90 110, 90 190, 0 190, 0 110))", out string theirVersion);
            theirs.Tables["PARSEL"].Rows.Find(3)["PARSEL_NO"] = "7";
            // Their version is checked in first and sets PARSEL_NO of parcel 3 to 7.
            Assert.True(_client.CheckIn("Merkez", "Parseller", theirVersion, Send(_client, theirs, theirVersion).ConflictVersions));

            mine.Tables["PARSEL"].Rows.Find(3)["PARSEL_NO"] = "8";
            // Mine changes the same field to 8 after theirs is in, so GetChanges reports a
            // conflict naming their version.
            ChangeInfo changes = Send(_client, mine, myVersion);
            Assert.True(changes.HasConflict);
            Assert.Equal(new[] { theirVersion }, changes.ConflictVersions);
            var conflict = new XmlDocument();
            // The first child of ConflictsXML holds base64 of compressed UTF-8 XML. Decoding it
            // gives the other version's record, where PARSEL_NO is 7.
            conflict.LoadXml(System.Text.Encoding.UTF8.GetString(Sylarel.IO.Compression.DecompressData(Convert.FromBase64String(changes.ConflictsXML.FirstChild.InnerText))));
            Assert.Equal("7", conflict.SelectSingleNode("//Record/PARSEL_NO").InnerText);
        }

        [Fact]
        public void AServerErrorReachesTheCallerWithItsMessage()
        {
            // Assert.Throws needs the exact type Exception, and the message must be the server's
            // text unchanged.
            var error = Assert.Throws<Exception>(() => _client.GetTemplates("Nowhere"));
            Assert.Equal("Project not found: Nowhere", error.Message);
        }

        [Fact]
        public void SettingsAreReadBackFromTheDrawing()
        {
            var settings = new EntClSettings("http://server/NCWebgisService.asmx", new Project("Merkez"), new Template("Parseller")) { FileAfterCheckOut = "after.NWFX", CheckOutVersion = "V9" };
            EntClSettings.SaveToActiveNCZ(settings);
            Assert.True(EntClSettings.IsExistInActiveNCZ);
            // SaveToActiveNCZ stores the settings XML in the drawing property ZenbeRex, and
            // GetFromXML parses that text back.
            EntClSettings back = EntClSettings.GetFromXML(SylarelApplication.Current.Sylarel.GetProp("ZenbeRex"));
            Assert.Equal("Merkez/Parseller/after.NWFX/V9", back.Project.Name + "/" + back.Template.Name + "/" + back.FileAfterCheckOut + "/" + back.CheckOutVersion);
            // InComingDirectory and ConfirmCheckIn were not set above, so these values come from
            // parsing alone: a directory ending in a backslash, and confirmation on.
            Assert.EndsWith(@"\", back.InComingDirectory);
            Assert.True(back.ConfirmCheckIn);
            // Emptying the property makes IsExistInActiveNCZ false and leaves later tests without
            // saved settings.
            SylarelApplication.Current.Sylarel.SetProp("ZenbeRex", "");
            Assert.False(EntClSettings.IsExistInActiveNCZ);
        }
    }
}
