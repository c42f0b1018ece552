// Stand-in for the host's data library (Sylarel.Data): spatial tables over the data file format
// (a DataSet XML file, a table per layer, key OBJECTID, geometry as WKT in GEOMETRY).
using System.Data;
using Sylarel.Interop;
using Sylarel.Interop.Data;
using Sylarel.Topology.Geometries;

namespace Sylarel.Data
{
    public interface ISpatialTable : IDataTable
    {
    }

    /// <summary>A table whose rows are read in turn with Next; Reset goes back before the first row.</summary>
    public class SpatialTable : DataTable, ISpatialTable
    {
        public const string GeometryColumn = "GEOMETRY";
        private int _position = -1;

        public SpatialTable() : this("Geometries") { }

        public SpatialTable(string name) : base(name)
        {
            IsClosed = true;
        }

        public static SpatialTable From(DataTable table)
        {
            var spatial = new SpatialTable(table.TableName);
            spatial.Merge(table);
            return spatial;
        }

        public bool IsClosed { get; private set; }
        public void Open() { IsClosed = false; _position = -1; }
        public void Close() { IsClosed = true; _position = -1; }
        public override void Reset() { _position = -1; }

        public bool Next()
        {
            if (_position + 1 >= Rows.Count) return false;
            _position++;
            return true;
        }

        public IDataRow Current { get { return new Row(Rows[_position]); } }

        private class Row : IDataRow
        {
            private readonly DataRow _row;
            public Row(DataRow row) { _row = row; }

            public Geometry Geometry
            {
                get
                {
                    object wkt = _row.Table.Columns.Contains(GeometryColumn) ? _row[GeometryColumn] : null;
                    return wkt is string text && text.Length > 0 ? Geometry.FromText(text) : null;
                }
            }
        }
    }
}

namespace Sylarel.Data.Interop
{
    public interface IDataProjectManager
    {
        SylarelDrawing ActiveProject { get; }
        void BeginEdit(string drawingFile, string version);
        void EndEdit();
    }
}

namespace Sylarel.Data.Filtering
{
    public enum OgcSpatialOperatorType { Intersects, Within, Contains }
}
