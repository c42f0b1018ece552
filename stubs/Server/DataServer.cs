// Stand-in for the enterprise GIS data server. HTTP on localhost: each call of the module's data
// transfer client is a POST to /<Method> with form fields, answered with XML; an error comes back
// in the "exception" response header. It answers from its data folder only:
//   projects.xml                      projects, their templates (with an optional base map)
//   <project>/<template>.xml          the template's tables (DataSet XML, key OBJECTID, WKT in GEOMETRY)
//   versions.xml                      the versions checked out: user, date, area, state
//   versions/<version>.xml            the rows a version checked out; <version>.sent.xml the file it sent
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using NetTopologySuite.IO;
using NetTopologySuite.IO.GML2;
using Geometry = NetTopologySuite.Geometries.Geometry;

namespace Enterprise.Server
{
    public class DataServer
    {
        private const string Key = "OBJECTID", GeometryColumn = "GEOMETRY";
        private static readonly XNamespace Gml = "http://www.opengis.net/gml";
        private readonly string _folder;
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();

        public DataServer(string folder, int port)
        {
            _folder = Path.GetFullPath(folder);
            _listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public static void Main(string[] args)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DataFolder"]);
            int port = int.Parse(ConfigurationManager.AppSettings["Port"]);
            new DataServer(folder, port).Start();
            Console.WriteLine("Data server on http://localhost:" + port + "/ with data in " + folder);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Stop() { _listener.Close(); }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = _listener.EndGetContext(ar); _listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            byte[] body = new byte[0];
            try
            {
                NameValueCollection fields = Fields(context.Request.HttpMethod == "POST"
                    ? new StreamReader(context.Request.InputStream).ReadToEnd() : context.Request.Url.Query.TrimStart('?'));
                lock (_lock)
                {
                    body = Answer(context.Request.Url.AbsolutePath.Split('/').Last(), fields, context.Request.Url.GetLeftPart(UriPartial.Authority), context.Response);
                }
            }
            catch (Exception e)
            {
                context.Response.Headers.Add("exception", e.Message);
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>The fields of a form body or a query string.</summary>
        private static NameValueCollection Fields(string text)
        {
            var fields = new NameValueCollection();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                fields.Add(Uri.UnescapeDataString(parts[0].Replace('+', ' ')), parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "");
            }
            return fields;
        }

        private byte[] Answer(string method, NameValueCollection f, string root, HttpListenerResponse response)
        {
            XElement answer;
            switch (method)
            {
                case "GetProjects":
                    answer = new XElement("Projects", Projects().Where(p => ((string)p.Attribute("Name")).Contains(f["filter"] ?? ""))
                        .Select(p => new XElement("Project", p.Attribute("Name"))));
                    break;
                case "GetTemplates":
                    answer = new XElement("Templates", Project(f["project"]).Elements("Template").Select(t => new XElement("Template", t.Attribute("Name"),
                        new XAttribute("BaseMap", string.IsNullOrEmpty((string)t.Attribute("BaseMap")) ? "" : Path.Combine(_folder, (string)t.Attribute("BaseMap"))))));
                    break;
                case "GetProjectProjection":
                    answer = new XElement("Projection", (string)Project(f["project"]).Attribute("Projection"));
                    break;
                case "GetReplicaCheckOuts":
                    answer = new XElement("Replicas", Replicas(f["project"], f["template"], f["geometry"]));
                    break;
                case "CheckOut":
                    answer = CheckOut(f, root);
                    break;
                case "Download":
                    response.ContentType = "application/zip";
                    return Download(f["version"]);
                case "GetChanges":
                    answer = GetChanges(f);
                    break;
                case "CheckIn":
                    answer = Result(CheckIn(f["version"], (f["conflictVersions"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)));
                    break;
                case "DeleteVersion":
                    answer = Result(DeleteVersion(f["version"]));
                    break;
                case "RejectChanges":
                    answer = Result(RejectChanges(f["version"]));
                    break;
                case "ConfirmVersion":
                    answer = Result(ConfirmVersion(f["version"], f["confirmed"] != "False"));
                    break;
                default:
                    throw new InvalidOperationException("Unknown method: " + method);
            }
            return Encoding.UTF8.GetBytes(answer.ToString());
        }

        private static XElement Result(bool done) { return new XElement("Result", done ? "true" : "false"); }

        #region Projects and versions

        private IEnumerable<XElement> Projects() { return XElement.Load(Path.Combine(_folder, "projects.xml")).Elements("Project"); }

        private XElement Project(string name)
        {
            return Projects().FirstOrDefault(p => (string)p.Attribute("Name") == name) ?? throw new ArgumentException("Project not found: " + name);
        }

        private string VersionsFile { get { return Path.Combine(_folder, "versions.xml"); } }
        private string VersionFile(string version, string kind = "") { return Path.Combine(_folder, "versions", version + kind + ".xml"); }
        private XElement Versions() { return File.Exists(VersionsFile) ? XElement.Load(VersionsFile) : new XElement("Versions"); }

        private XElement Version(XElement versions, string name)
        {
            return versions.Elements("Version").FirstOrDefault(v => (string)v.Attribute("Name") == name) ?? throw new ArgumentException("Version not found: " + name);
        }

        /// <summary>Versions of the project and template (texts they contain); with a geometry, the unfinished ones whose area intersects it.</summary>
        private IEnumerable<XElement> Replicas(string project, string template, string geometry)
        {
            Geometry area = string.IsNullOrEmpty(geometry) ? null : new WKTReader().Read(geometry);
            return Versions().Elements("Version")
                .Where(v => ((string)v.Attribute("Project")).Contains(project ?? "") && ((string)v.Attribute("Template")).Contains(template ?? ""))
                .Where(v => area == null || (!(bool)v.Attribute("Finished") && new WKTReader().Read((string)v.Attribute("Area")).Intersects(area)))
                .Select(v => new XElement("Replica", new XAttribute("Version", v.Attribute("Name").Value), new XAttribute("UserName", v.Attribute("User").Value),
                    v.Attribute("Date"), v.Attribute("Description"), v.Attribute("Project"), v.Attribute("Template"),
                    new XAttribute("Confirmed", ((bool)v.Attribute("Confirmed")) ? "true" : "false")));
        }

        #endregion

        #region Check-out

        /// <summary>
        /// Registers the version (when asked) with user, date and area, and keeps the rows that meet
        /// the spatial operator with the area, or the textual filter, as the version's data.
        /// </summary>
        private XElement CheckOut(NameValueCollection f, string root)
        {
            string project = f["project"], template = f["template"];
            DataSet data = TemplateData(project, template);
            XElement versions = Versions();
            string version = f["version"];
            if (string.IsNullOrEmpty(version))
            {
                int n = versions.Elements("Version").Count() + 1;
                while (versions.Elements("Version").Any(v => (string)v.Attribute("Name") == "V" + n)) n++;
                version = "V" + n;
            }
            else if (versions.Elements("Version").Any(v => (string)v.Attribute("Name") == version))
            {
                throw new ArgumentException("Version already exists: " + version);
            }

            Geometry area = string.IsNullOrEmpty(f["geometry"]) ? null : new WKTReader().Read(f["geometry"]);
            string spatialOperator = f["spatialOperator"];
            foreach (DataTable table in data.Tables)
            {
                DataRow[] byFilter = string.IsNullOrEmpty(f["filter"]) ? new DataRow[0] : table.Select(f["filter"]);
                foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
                {
                    Geometry g = row[GeometryColumn] is string wkt && wkt.Length > 0 ? new WKTReader().Read(wkt) : null;
                    bool spatial = area != null && g != null && (spatialOperator == "Within" ? g.Within(area) : spatialOperator == "Contains" ? g.Contains(area) : g.Intersects(area));
                    if (!spatial && !byFilter.Contains(row)) row.Delete();
                }
            }
            data.AcceptChanges();
            Directory.CreateDirectory(Path.Combine(_folder, "versions"));
            data.WriteXml(VersionFile(version), XmlWriteMode.WriteSchema);

            if (f["createVersion"] != "False")
            {
                versions.Add(new XElement("Version", new XAttribute("Name", version), new XAttribute("Project", project), new XAttribute("Template", template),
                    new XAttribute("User", f["UserName"] ?? ""), new XAttribute("Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)),
                    new XAttribute("Description", ""), new XAttribute("Area", area == null ? "" : area.AsText()),
                    new XAttribute("Finished", false), new XAttribute("Confirmed", false)));
                versions.Save(VersionsFile);
            }
            return new XElement("CheckOut", new XAttribute("Version", version), new XAttribute("DownloadURL", root + "/Download?version=" + Uri.EscapeDataString(version)));
        }

        /// <summary>A zip holding the version's data file, &lt;version&gt;.mdb.</summary>
        private byte[] Download(string version)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var entry = archive.CreateEntry(version + ".mdb").Open())
            {
                byte[] file = File.ReadAllBytes(VersionFile(version));
                entry.Write(file, 0, file.Length);
            }
            return zip.ToArray();
        }

        private DataSet TemplateData(string project, string template)
        {
            var data = new DataSet();
            data.ReadXml(Path.Combine(_folder, project, template + ".xml"), XmlReadMode.ReadSchema);
            return data;
        }

        #endregion

        #region Changes

        private class Change
        {
            public string Table, Key, State;
            public DataRow Old, New;
        }

        /// <summary>The sent file against the rows the version checked out, matched by key.</summary>
        private List<Change> Changes(string version)
        {
            var old = new DataSet();
            old.ReadXml(VersionFile(version), XmlReadMode.ReadSchema);
            var sent = new DataSet();
            sent.ReadXml(VersionFile(version, ".sent"), XmlReadMode.ReadSchema);
            var changes = new List<Change>();
            foreach (DataTable table in old.Tables)
            {
                var before = table.Rows.Cast<DataRow>().ToDictionary(r => r[Key].ToString());
                var after = sent.Tables.Contains(table.TableName) ? sent.Tables[table.TableName].Rows.Cast<DataRow>().ToDictionary(r => r[Key].ToString()) : new Dictionary<string, DataRow>();
                foreach (var row in after.Where(r => !before.ContainsKey(r.Key)))
                    changes.Add(new Change { Table = table.TableName, Key = row.Key, State = "Added", New = row.Value });
                foreach (var row in after.Where(r => before.ContainsKey(r.Key) && !table.Columns.Cast<DataColumn>().All(c => before[r.Key][c.ColumnName].ToString() == r.Value[c.ColumnName].ToString())))
                    changes.Add(new Change { Table = table.TableName, Key = row.Key, State = "Modified", Old = before[row.Key], New = row.Value });
                foreach (var row in before.Where(r => !after.ContainsKey(r.Key)))
                    changes.Add(new Change { Table = table.TableName, Key = row.Key, State = "Deleted", Old = row.Value });
            }
            return changes;
        }

        /// <summary>The changes document: a child per table, a record per row with its columns, GML geometry and Original (a conflict's: the values it wrote).</summary>
        private static XElement ChangesXML(IEnumerable<Change> changes, bool conflict = false)
        {
            return new XElement("ChangesXML", new XAttribute(XNamespace.Xmlns + "gml", Gml), changes.GroupBy(c => c.Table).Select(t => new XElement("Table", new XAttribute("Name", t.Key),
                t.Select(c =>
                {
                    DataRow own = c.New ?? c.Old;
                    var record = new XElement("Record", new XAttribute("RowState", c.State), Columns(own));
                    if (own[GeometryColumn] is string wkt && wkt.Length > 0 && !new WKTReader().Read(wkt).IsValid)
                        record.Add(new XAttribute("FailRule", "Invalid geometry"));
                    DataRow original = conflict ? own : c.Old;
                    if (original != null) record.Add(new XElement("Original", Columns(original)));
                    return record;
                }))));
        }

        private static IEnumerable<XElement> Columns(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.ColumnName == GeometryColumn)
                {
                    if (row[column] is string wkt && wkt.Length > 0)
                    {
                        var gml = new XDocument();
                        using (XmlWriter writer = gml.CreateWriter()) new GMLWriter().Write(new WKTReader().Read(wkt), writer);
                        yield return new XElement(Gml + "Geometry", gml.Root);
                    }
                }
                else
                {
                    yield return new XElement(column.ColumnName, column.ColumnName == Key ? new XAttribute("Primary", "true") : null, row[column].ToString());
                }
            }
        }

        /// <summary>
        /// Keeps the sent file and answers its changes, with the versions checked in since this one
        /// was checked out whose changes touch the same table and key.
        /// </summary>
        private XElement GetChanges(NameValueCollection f)
        {
            string version = f["version"];
            XElement record = Version(Versions(), version);
            if ((bool)record.Attribute("Finished")) throw new InvalidOperationException("Version is finished: " + version);
            using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(f["data"])), CompressionMode.Decompress))
            using (var file = File.Create(VersionFile(version, ".sent")))
            {
                gzip.CopyTo(file);
            }
            List<Change> changes = Changes(version);
            var touched = new HashSet<string>(changes.Select(c => c.Table + "/" + c.Key));
            var conflicts = Versions().Elements("Version")
                .Where(v => (string)v.Attribute("Project") == (string)record.Attribute("Project") && (string)v.Attribute("Template") == (string)record.Attribute("Template"))
                .Where(v => v.Attribute("CheckedIn") != null && v.Attribute("RolledBack") == null && string.CompareOrdinal((string)v.Attribute("CheckedIn"), (string)record.Attribute("Date")) >= 0)
                .Select(v => new { Version = (string)v.Attribute("Name"), Changes = Changes((string)v.Attribute("Name")) })
                .Where(v => v.Changes.Any(c => touched.Contains(c.Table + "/" + c.Key)));
            return new XElement("ChangeInfo", ChangesXML(changes), new XElement("ConflictsXML", conflicts.Select(c =>
                new XElement("Conflict", new XAttribute("Version", c.Version), Convert.ToBase64String(Compress(Encoding.UTF8.GetBytes(ChangesXML(c.Changes, true).ToString())))))));
        }

        private static byte[] Compress(byte[] data)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionMode.Compress)) gzip.Write(data, 0, data.Length);
            return output.ToArray();
        }

        #endregion

        #region Check-in and version control

        /// <summary>Rolls the conflicting versions back, applies the sent changes and finishes the version.</summary>
        private bool CheckIn(string version, string[] conflictVersions)
        {
            XElement versions = Versions();
            XElement record = Version(versions, version);
            if ((bool)record.Attribute("Finished") || !File.Exists(VersionFile(version, ".sent"))) return false;
            foreach (string conflict in conflictVersions)
            {
                RollBack(Version(versions, conflict));
            }
            Apply(record, Changes(version), false);
            record.SetAttributeValue("Finished", true);
            record.SetAttributeValue("CheckedIn", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            versions.Save(VersionsFile);
            return true;
        }

        private void RollBack(XElement record)
        {
            if (record.Attribute("CheckedIn") != null && record.Attribute("RolledBack") == null)
            {
                Apply(record, Changes((string)record.Attribute("Name")), true);
                record.SetAttributeValue("RolledBack", true);
            }
        }

        /// <summary>Writes the changes into the template's data, or undoes them.</summary>
        private void Apply(XElement record, List<Change> changes, bool undo)
        {
            string project = (string)record.Attribute("Project"), template = (string)record.Attribute("Template");
            DataSet data = TemplateData(project, template);
            foreach (Change c in changes)
            {
                DataTable table = data.Tables[c.Table];
                DataRow current = table.Rows.Cast<DataRow>().FirstOrDefault(r => r[Key].ToString() == c.Key);
                DataRow target = undo ? c.Old : c.New;
                if (current != null) table.Rows.Remove(current);
                if (target != null) table.Rows.Add(table.Columns.Cast<DataColumn>().Select(col => target.Table.Columns.Contains(col.ColumnName) ? target[col.ColumnName] : DBNull.Value).ToArray());
            }
            data.WriteXml(Path.Combine(_folder, project, template + ".xml"), XmlWriteMode.WriteSchema);
        }

        private bool DeleteVersion(string version)
        {
            XElement versions = Versions();
            XElement record = versions.Elements("Version").FirstOrDefault(v => (string)v.Attribute("Name") == version);
            if (record == null) return false;
            record.Remove();
            versions.Save(VersionsFile);
            foreach (string kind in new[] { "", ".sent" }) File.Delete(VersionFile(version, kind));
            return true;
        }

        /// <summary>A checked-in version's changes are rolled back; an open one is finished without them.</summary>
        private bool RejectChanges(string version)
        {
            XElement versions = Versions();
            XElement record = Version(versions, version);
            RollBack(record);
            record.SetAttributeValue("Finished", true);
            versions.Save(VersionsFile);
            return true;
        }

        private bool ConfirmVersion(string version, bool confirmed)
        {
            XElement versions = Versions();
            Version(versions, version).SetAttributeValue("Confirmed", confirmed);
            versions.Save(VersionsFile);
            return true;
        }

        #endregion
    }
}
