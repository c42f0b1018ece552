using System.Xml;

namespace ZenbeRex.DataTransfer
{
    public class Project
    {
        public Project() { }
        public Project(string name) { Name = name; }
        public string Name { get; set; }
    }

    public class Template
    {
        public Template() { }
        public Template(string name) { Name = name; }
        public string Name { get; set; }
        /// <summary>Path of the base map drawing loaded before a check-out; empty for none.</summary>
        public string BaseMap { get; set; }
    }

    public class ReplicaInfo
    {
        public string Version { get; set; }
        public string UserName { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string ProjectName { get; set; }
        public string TemplateName { get; set; }
        public bool Confirmed { get; set; }
    }

    public class CheckOutResult
    {
        public string Version { get; set; }
        public string DownloadURL { get; set; }
    }

    public class ChangeInfo
    {
        public bool HasChange { get; set; }
        public bool HasConflict { get; set; }
        /// <summary>A child per table (attribute Name), in it a record per changed row.</summary>
        public XmlDocument ChangesXML { get; set; }
        /// <summary>A child per conflicting version: attribute Version, its changes compressed and Base64-encoded.</summary>
        public XmlNode ConflictsXML { get; set; }
        /// <summary>The server's whole answer.</summary>
        public XmlDocument OriginalXML { get; set; }
        public string[] ConflictVersions { get; set; }
    }
}
