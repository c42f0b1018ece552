/*
 * Turns each server operation into one Post call with name and value pairs, then maps the XML
 * reply to the DataTransfer types: list calls read one element per child of the root, and
 * yes-or-no calls compare the root's text with "true". Post adds the signed-in user's session
 * fields, posts with WebClient and throws the exception that EntClUtils.ValidateResponse hands
 * back when it rejects the reply; otherwise it parses the body as UTF-8 XML. CheckOut is the only
 * call that changes local state, copying the new version name into Settings when Settings is set.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Login.Authentication;
using Sylarel.Data.Filtering;
using Sylarel.Modules.src.Utils;
using Sylarel.Topology.CoordinateSystems;
using Sylarel.Topology.Geometries;
using ZenbeRex.DataTransfer.src;

namespace ZenbeRex.DataTransfer
{
    /// <summary>
    /// Client of the enterprise GIS data server. Each call is one HTTP POST to ServiceUrl/Method
    /// with form fields, answered with XML; the server reports an error in the "exception" header.
    /// The signed-in user's session goes along with every call.
    /// </summary>
    public class SylarelDataTransfer
    {
        /// <summary>
        /// Post trims trailing slashes and then appends "/" and the method name, so a base of
        /// "svc/" or "svc" both give "svc/GetProjects".
        /// </summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Optional: only CheckOut uses it, and when it is null the version name is simply not
        /// stored.
        /// </summary>
        public EntClSettings Settings { get; set; }

        public Project[] GetProjects(string filter)
        {
            // The root of the reply must hold only elements, since Cast<XmlElement> throws on any
            // other kind of child node.
            return Post("GetProjects", "filter", filter).DocumentElement.ChildNodes.Cast<XmlElement>()
                .Select(e => new Project(e.GetAttribute("Name"))).ToArray();
        }

        public Template[] GetTemplates(string project)
        {
            // A missing BaseMap attribute gives an empty string, not null, because GetAttribute
            // returns "" for an absent attribute.
            return Post("GetTemplates", "project", project).DocumentElement.ChildNodes.Cast<XmlElement>()
                .Select(e => new Template(e.GetAttribute("Name")) { BaseMap = e.GetAttribute("BaseMap") }).ToArray();
        }

        /// <summary>Null when the project has no projection.</summary>
        public ICoordinateSystem GetProjectProjection(string project)
        {
            return CoordinateSystemFactory.Sylarel.CreateFromRecord(Post("GetProjectProjection", "project", project).DocumentElement.InnerText);
        }

        /// <summary>With a geometry, the unfinished versions whose area intersects it; without, every version.</summary>
        public ReplicaInfo[] GetReplicaCheckOuts(string project, string template, Geometry geometry)
        {
            // A null geometry goes as an empty field, any other as its ToText(true) text.
            // Confirmed is true only for the exact text "true", so "True" or a missing attribute
            // gives false.
            return Post("GetReplicaCheckOuts", "project", project, "template", template, "geometry", geometry == null ? "" : geometry.ToText(true))
                .DocumentElement.ChildNodes.Cast<XmlElement>().Select(e => new ReplicaInfo
                {
                    Version = e.GetAttribute("Version"),
                    UserName = e.GetAttribute("UserName"),
                    Date = e.GetAttribute("Date"),
                    Description = e.GetAttribute("Description"),
                    ProjectName = e.GetAttribute("Project"),
                    TemplateName = e.GetAttribute("Template"),
                    Confirmed = e.GetAttribute("Confirmed") == "true"
                }).ToArray();
        }

        /// <summary>Registers the version on the server (when createVersion) and keeps its name in Settings.CheckOutVersion.</summary>
        public CheckOutResult CheckOut(string project, string template, Geometry geometry, bool reserved, OgcSpatialOperatorType spatialOperator,
            bool createVersion, string version, string sozelFiltre, bool allowOneToManyRelationship)
        {
            // Booleans and the operator go as their .NET ToString text, so true becomes "True" and
            // the operator becomes its enum member name; a null version or sozelFiltre is sent as
            // an empty field by Post.
            XmlElement result = Post("CheckOut", "project", project, "template", template, "geometry", geometry == null ? "" : geometry.ToText(true),
                "spatialOperator", spatialOperator.ToString(), "createVersion", createVersion.ToString(), "version", version,
                "filter", sozelFiltre, "allowOneToManyRelationship", allowOneToManyRelationship.ToString()).DocumentElement;
            // Missing attributes give empty strings, so a reply without Version still stores "" in
            // Settings.
            var checkOut = new CheckOutResult { Version = result.GetAttribute("Version"), DownloadURL = result.GetAttribute("DownloadURL") };
            if (Settings != null)
            {
                Settings.CheckOutVersion = checkOut.Version;
            }
            return checkOut;
        }

        /// <summary>The changes of the sent data file (compressed) against the version's checked-out data.</summary>
        public ChangeInfo GetChanges(string project, string template, string version, byte[] data)
        {
            // The compressed data travels as Base64 text in a form field: every 3 bytes become 4
            // characters, so 3 MB of data posts about 4 MB before form encoding.
            XmlDocument response = Post("GetChanges", "project", project, "template", template, "version", version, "data", Convert.ToBase64String(data));
            var changes = new XmlDocument();
            // Expects the root of the reply to hold a ChangesXML and a ConflictsXML element.
            // ChangesXML is copied into a document of its own, so it becomes that document's root
            // element.
            changes.AppendChild(changes.ImportNode(response.DocumentElement["ChangesXML"], true));
            // Unlike ChangesXML, this is not copied: it stays a node inside OriginalXML.
            XmlElement conflicts = response.DocumentElement["ConflictsXML"];
            return new ChangeInfo
            {
                OriginalXML = response,
                ChangesXML = changes,
                ConflictsXML = conflicts,
                HasChange = changes.DocumentElement.HasChildNodes,
                HasConflict = conflicts.HasChildNodes,
                ConflictVersions = conflicts.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("Version")).ToArray()
            };
        }

        /// <summary>Applies the sent changes and finishes the version; the conflicting versions named are rolled back.</summary>
        public bool CheckIn(string project, string template, string version, string[] conflictVersions)
        {
            // A null list goes as an empty field; the versions are joined with ";", so {"v1",
            // "v2"} goes as "v1;v2".
            return Answer(Post("CheckIn", "project", project, "template", template, "version", version,
                "conflictVersions", string.Join(";", conflictVersions ?? new string[0])));
        }

        public bool DeleteVersion(string project, string version)
        {
            return Answer(Post("DeleteVersion", "project", project, "version", version));
        }

        public bool RejectChanges(string project, string template, string version)
        {
            return Answer(Post("RejectChanges", "project", project, "template", template, "version", version));
        }

        /// <summary>Confirms the version, or with confirmed false removes its confirmation.</summary>
        public bool ConfirmVersion(string project, string template, string version, bool confirmed = true)
        {
            // The flag goes as "True" or "False".
            return Answer(Post("ConfirmVersion", "project", project, "template", template, "version", version, "confirmed", confirmed.ToString()));
        }

        /// <summary>
        /// Only a root text of exactly "true" counts as success; "True", "1" or an empty root all
        /// give false.
        /// </summary>
        private static bool Answer(XmlDocument response)
        {
            return response.DocumentElement.InnerText == "true";
        }

        private XmlDocument Post(string method, params string[] fields)
        {
            var values = new NameValueCollection();
            // Fields come in name and value pairs: Post("X", "a", "1", "b", null) sends a=1 and
            // b="". An odd count would index past the end; every call in this class passes an even
            // count.
            for (int i = 0; i < fields.Length; i += 2)
            {
                values.Add(fields[i], fields[i + 1] ?? "");
            }
            // With no signed-in user the request goes out without session fields.
            if (Logining.AutUserData != null)
            {
                values.Add("SessionID", Logining.AutUserData.SessionID);
                values.Add("UserName", Logining.AutUserData.UserName);
            }

            using (var client = new WebClient())
            {
                // UploadValues sends the fields as a form-encoded POST and returns the raw body;
                // an HTTP error status throws WebException here, before any validation.
                byte[] answer = client.UploadValues(ServiceUrl.TrimEnd('/') + "/" + method, values);
                Exception error;
                // This check runs after the upload while the client is still open, so the
                // validator can see this response; a rejected reply is never parsed.
                if (!EntClUtils.ValidateResponse(client, out error))
                {
                    throw error;
                }
                // A null XmlResolver keeps LoadXml from fetching any external DTD or entity that
                // the reply names.
                var document = new XmlDocument { XmlResolver = null };
                // The body is decoded as UTF-8 whatever charset the server declares.
                document.LoadXml(Encoding.UTF8.GetString(answer));
                return document;
            }
        }
    }
}
