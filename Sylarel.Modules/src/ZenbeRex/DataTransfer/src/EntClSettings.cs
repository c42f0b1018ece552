/*
 * Holds one drawing's link to the enterprise server together with its check-out state, and
 * round-trips it through XmlSerializer into a string property of the active drawing.
 * SaveToActiveNCZ writes the whole object, GetFromActiveNCZ reads it back, and IsExistInActiveNCZ
 * tells whether anything has been saved.
 */
using System.IO;
using System.Xml.Serialization;
using Sylarel.Interop;
using Sylarel.Modules.src.Utils;
using Sylarel.Topology.Geometries;

namespace ZenbeRex.DataTransfer.src
{
    /// <summary>
    /// The enterprise settings of a drawing, kept as XML in the active drawing's "ZenbeRex"
    /// property.
    /// </summary>
    public class EntClSettings
    {
        private const string PropertyName = "ZenbeRex";

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it starts with an empty Project and
        /// an empty Template, so neither is null.
        /// </summary>
        public EntClSettings() : this(null, new Project(), new Template()) { }

        public EntClSettings(string serviceUrl, Project project, Template template)
        {
            ServiceURL = serviceUrl;
            Project = project;
            Template = template;
        }

        public string ServiceURL { get; set; }
        public Project Project { get; set; }
        public Template Template { get; set; }
        public string FileAfterCheckOut { get; set; }
        public string FileBeforeCheckIn { get; set; }
        /// <summary>
        /// These defaults are set at construction and replaced by any value found in the XML, so
        /// XML without these elements keeps the defaults.
        /// </summary>
        public string InComingDirectory { get; set; } = EntClUtils.EntClDirectory + @"InComing\";
        public string OutGoingDirectory { get; set; } = EntClUtils.EntClDirectory + @"OutGoing\";
        public string ChangesXMLPath { get; set; }
        public bool ConfirmCheckIn { get; set; } = true;
        public bool CreateVersionOnCheckOut { get; set; } = true;
        public bool AllowOneToManyRelationship { get; set; }
        public string CheckOutVersion { get; set; }
        public string SozelFiltre { get; set; }

        /// <summary>
        /// Not serialized, so settings read back from the drawing have no check-out geometry.
        /// </summary>
        [XmlIgnore]
        public Geometry CheckOutGeometry { get; set; }

        public static bool IsExistInActiveNCZ
        {
            get { return !string.IsNullOrEmpty(SylarelApplication.Current.Sylarel.GetProp(PropertyName)); }
        }

        public static void SaveToActiveNCZ(EntClSettings settings)
        {
            var xml = new StringWriter();
            new XmlSerializer(typeof(EntClSettings)).Serialize(xml, settings);
            SylarelApplication.Current.Sylarel.SetProp(PropertyName, xml.ToString());
        }

        public static EntClSettings GetFromActiveNCZ()
        {
            return GetFromXML(SylarelApplication.Current.Sylarel.GetProp(PropertyName));
        }

        public static EntClSettings GetFromXML(string xml)
        {
            // Throws on null, empty or malformed XML, so GetFromActiveNCZ fails when nothing is
            // saved; check IsExistInActiveNCZ first.
            return (EntClSettings)new XmlSerializer(typeof(EntClSettings)).Deserialize(new StringReader(xml));
        }
    }
}
