// Stand-in for the host's topology library (Sylarel.Topology): geometries, GML reading and
// coordinate systems, handing the geometry work on to NetTopologySuite.
using System.IO;
using System.Linq;
using System.Xml;
using NetTopologySuite.IO;
using Sylarel.Interop.NcApiX;
using Sylarel.Interop.NMath;
using Sylarel.Topology.CoordinateSystems;
using Nts = NetTopologySuite.Geometries;

namespace Sylarel.Topology.Geometries
{
    public class Geometry
    {
        public Geometry(Nts.Geometry geometry) { Nts = geometry; }

        public Nts.Geometry Nts { get; }
        public ICoordinateSystem CoordinateSystem { get; set; }
        public bool IsValid { get { return Nts.IsValid; } }
        public double Area { get { return Nts.Area; } }
        public double Length { get { return Nts.Length; } }
        public int NumPoints { get { return Nts.NumPoints; } }
        public Nts.Envelope EnvelopeInterior { get { return Nts.EnvelopeInternal; } }

        public static Geometry FromText(string wkt) { return new Geometry(new WKTReader().Read(wkt)); }

        public static Geometry FromSylarelObject(SylarelObject obj, PPLineType poly) { return FromText(obj.Wkt); }

        public string ToText(bool full) { return Nts.AsText(); }

        /// <summary>
        /// Coordinates stay as they are when both systems are the same (or one is unknown);
        /// another system needs a projection engine, which this stand-in does not have.
        /// </summary>
        public bool Transform(ICoordinateSystem target, out Geometry result)
        {
            if (target != null && CoordinateSystem != null && target.Name != CoordinateSystem.Name)
            {
                throw new System.NotSupportedException("Projection " + CoordinateSystem.Name + " -> " + target.Name);
            }
            result = new Geometry(Nts.Copy()) { CoordinateSystem = target ?? CoordinateSystem };
            return true;
        }

        public void ToSylarelObject(ref SylarelObjectEx obj)
        {
            obj.P = new PPLineType();
            foreach (var c in Nts.Coordinates) obj.P.Add(new GCoor(c.X, c.Y));
            obj.O = new SylarelObject { Wkt = ToText(true) };
        }
    }
}

namespace Sylarel.Topology.IO.GML2
{
    using Sylarel.Topology.Geometries;

    public static class GMLReader
    {
        /// <summary>Reads a GML2 geometry; the gml prefix needs no declaration of its own.</summary>
        public static Geometry Read(string gml)
        {
            var names = new XmlNamespaceManager(new NameTable());
            names.AddNamespace("gml", "http://www.opengis.net/gml");
            var context = new XmlParserContext(null, names, null, XmlSpace.None);
            using (var reader = XmlReader.Create(new StringReader(gml), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }, context))
            {
                reader.MoveToContent();
                return new Geometry(new NetTopologySuite.IO.GML2.GMLReader().Read(reader));
            }
        }
    }
}

namespace Sylarel.Topology.CoordinateSystems
{
    public interface ICoordinateSystem
    {
        string Name { get; }
    }

    public class CoordinateSystemFactory
    {
        private class CoordinateSystem : ICoordinateSystem
        {
            public string Name { get; set; }
        }

        public static CoordinateSystemFactory Sylarel { get; } = new CoordinateSystemFactory();

        /// <summary>A system named by its projection record; an empty record is no system.</summary>
        public ICoordinateSystem CreateFromRecord(string record)
        {
            return string.IsNullOrEmpty(record) ? null : new CoordinateSystem { Name = record };
        }
    }
}
