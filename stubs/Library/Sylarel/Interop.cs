// Stand-in for the CAD host's SDK (Sylarel.Interop and its parts): the application object, the
// active drawing, its data connection and map layers, picks, dialogs and the registration calls
// that a module makes on load. A drawing is a small XML file; see SylarelDrawing.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Sylarel.Data;
using Sylarel.Data.Interop;
using Sylarel.Interop.Data;
using Sylarel.Interop.Extensions.BDialog;
using Sylarel.Interop.Extensions.NcApi;
using Sylarel.Interop.NcApi;
using Sylarel.Interop.NcApiX;
using Sylarel.Interop.NMath;
using Sylarel.Interop.Refman;
using Sylarel.Workflow;

namespace Sylarel.Interop.NMath
{
    public struct GCoor
    {
        public double X, Y;
        public GCoor(double x, double y) { X = x; Y = y; }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + " " + Y.ToString(CultureInfo.InvariantCulture); }
    }

    public struct WorldType
    {
        public GCoor Cll, Cur;
        public WorldType(double x1, double y1, double x2, double y2) { Cll = new GCoor(x1, y1); Cur = new GCoor(x2, y2); }
        public static explicit operator WorldType(NetTopologySuite.Geometries.Envelope e) { return new WorldType(e.MinX, e.MinY, e.MaxX, e.MaxY); }
        public override string ToString() { return Cll + " - " + Cur; }
    }

    /// <summary>A list of points, open or closed.</summary>
    public class PPLineType : List<GCoor>
    {
        public bool Closed { get; private set; }
        public void PolyChangeToClosed() { Closed = true; }

        public string ToWkt()
        {
            var points = this.ToList();
            if (Count == 1) return "POINT (" + points[0] + ")";
            if (!Closed) return "LINESTRING (" + string.Join(", ", points) + ")";
            if (!points[0].Equals(points[Count - 1])) points.Add(points[0]);
            return "POLYGON ((" + string.Join(", ", points) + "))";
        }
    }
}

namespace Sylarel.Interop.NcApiX
{
    /// <summary>A drawing object: its geometry as WKT.</summary>
    public class SylarelObject
    {
        public string Wkt;
    }

    public class SylarelObjectEx
    {
        public object O;
        public PPLineType P;
        public int BackRef;
    }

    public enum ZoomMode { zmNone, zmIncludeHighlighted }
}

namespace Sylarel.Interop.NcApi
{
    public struct DelphiReturnString
    {
        private readonly string _value;
        private DelphiReturnString(string value) { _value = value; }
        public static implicit operator DelphiReturnString(string value) { return new DelphiReturnString(value); }
        public static implicit operator string(DelphiReturnString value) { return value._value; }
    }

    public class SylarelScanLoaderCallBack
    {
        public delegate bool NCZPropertyFoundHandler(string name, int size, IntPtr p);
        public event NCZPropertyFoundHandler PropertyFounded;
        internal bool Raise(string name, int size, IntPtr p) { return PropertyFounded != null && PropertyFounded(name, size, p); }
    }

    public interface ISylarelObjectHighlight
    {
        void Reset();
        void HighlightObject(ref bool is3DView, ZoomMode zoom, object layer, ref object obj, PPLineType points, int backRef);
    }
}

namespace Sylarel.Interop.Extensions.NcApi
{
    public interface ISylarelOptionsCallback
    {
        void CreateForm(IntPtr WND);
        IntPtr DLLInstance();
        void DoHelp();
        int FreeForm(int modalresult);
        int GetParam(int ParamCode, ref string Value, IntPtr p);
        void Resize(int W, int H);
        DelphiReturnString ResourceBMPName();
        int SetParam(int ParamCode, string Value, IntPtr p);
        string Title();
    }
}

namespace Sylarel.Interop.Extensions.BDialog
{
    public interface ISylarelFileOpen
    {
        void SetFilter(string filter);
        void SetCaption(string caption);
        void SetDefExt(string ext);
        bool OpenFile(ref string fileName, ref int result);
        bool SelectFolder(ref string path);
    }

    public interface ISylarelDialogUtils
    {
        ISylarelFileOpen NewFileOpen();
    }

    public interface ISylarelProgressBar
    {
        void _ShowPercent(int max, int position, int style, string text);
        void _UpdatePercent(int position);
        void _ClosePercent();
        void Release();
    }

    public interface ISylarelUtils
    {
        ISylarelDialogUtils DialogUtils { get; }
        ISylarelProgressBar ProgressBar { get; }
    }

    /// <summary>The host's Windows Forms file and folder dialogs and its progress window.</summary>
    public class SylarelUtils : ISylarelUtils, ISylarelDialogUtils
    {
        public ISylarelDialogUtils DialogUtils { get { return this; } }
        public ISylarelProgressBar ProgressBar { get { return new ProgressWindow(); } }
        public ISylarelFileOpen NewFileOpen() { return new FileOpen(); }

        private class FileOpen : ISylarelFileOpen
        {
            private readonly OpenFileDialog _dialog = new OpenFileDialog();
            public void SetFilter(string filter) { _dialog.Filter = filter; }
            public void SetCaption(string caption) { _dialog.Title = caption; }
            public void SetDefExt(string ext) { _dialog.DefaultExt = ext; }

            public bool OpenFile(ref string fileName, ref int result)
            {
                if (_dialog.ShowDialog(SylarelApplication.MainWindow) != DialogResult.OK) return false;
                fileName = _dialog.FileName;
                return true;
            }

            public bool SelectFolder(ref string path)
            {
                using (var folder = new FolderBrowserDialog { SelectedPath = path })
                {
                    if (folder.ShowDialog(SylarelApplication.MainWindow) != DialogResult.OK) return false;
                    path = folder.SelectedPath;
                    return true;
                }
            }
        }

        private class ProgressWindow : Form, ISylarelProgressBar
        {
            private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Bottom };
            private readonly Label _text = new Label { Dock = DockStyle.Fill };

            public ProgressWindow()
            {
                Size = new System.Drawing.Size(320, 90);
                FormBorderStyle = FormBorderStyle.FixedToolWindow;
                Controls.Add(_text);
                Controls.Add(_bar);
            }

            public void _ShowPercent(int max, int position, int style, string text) { _bar.Maximum = Math.Max(max, 1); _bar.Value = position; _text.Text = text; Show(SylarelApplication.MainWindow); }
            public void _UpdatePercent(int position) { _bar.Value = Math.Min(position, _bar.Maximum); Refresh(); }
            public void _ClosePercent() { Close(); }
            public void Release() { Dispose(); }
        }
    }
}

namespace Sylarel.Interop
{
    public interface ISylarelLoadManager
    {
        void InsertFile(string path, bool asBlock);
    }

    /// <summary>The active drawing's version: a name while checked out, committed after check-in.</summary>
    public class DrawingVersion
    {
        public string Name { get; set; }
        public bool IsCommitted { get; set; }
        public bool IsEmpty { get { return string.IsNullOrEmpty(Name); } }
    }

    public class DataConnection
    {
        public string ConnectionString { get; set; }
    }

    public class ConnectionManager
    {
        public List<DataConnection> Connections { get; } = new List<DataConnection>();
    }

    /// <summary>
    /// The active drawing, kept as a small XML file: its properties, version, data connections,
    /// loaded base maps, world (the view) and project limits.
    /// </summary>
    public class SylarelDrawing : ISylarelLoadManager
    {
        private readonly Dictionary<string, string> _props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string FileName { get; set; }
        public DrawingVersion Version { get; private set; } = new DrawingVersion();
        public ConnectionManager ConnectionManager { get; private set; } = new ConnectionManager();
        public List<string> BaseMaps { get; } = new List<string>();
        public WorldType World { get; set; } = new WorldType(0, 0, 1000, 1000);
        public WorldType Limits { get; set; } = new WorldType(0, 0, 1000, 1000);
        public string ProjectionRecord { get; set; } = "";
        public bool IsEditing { get; set; }

        public void SetProp(string name, string value) { _props[name] = value; }
        public string GetProp(string name) { string v; return _props.TryGetValue(name, out v) ? v : ""; }
        public string Projection() { return ProjectionRecord; }
        public void SetWorld(WorldType world) { World = world; }
        public void InsertFile(string path, bool asBlock) { BaseMaps.Add(path); }

        public SylarelObject MakePline(string layer, int color, int lineType, int width, int elevation, int thickness, PPLineType poly)
        {
            return new SylarelObject { Wkt = poly.ToWkt() };
        }

        public void New(string fileName)
        {
            _props.Clear();
            BaseMaps.Clear();
            FileName = fileName;
            Version = new DrawingVersion();
            ConnectionManager = new ConnectionManager();
            World = Limits = new WorldType(0, 0, 1000, 1000);
            ProjectionRecord = "";
        }

        public void Open(string fileName)
        {
            XElement root = XElement.Load(fileName);
            New(fileName);
            ProjectionRecord = (string)root.Attribute("Projection") ?? "";
            foreach (var p in root.Elements("Prop")) _props[(string)p.Attribute("Name")] = p.Value;
            var version = root.Element("Version");
            if (version != null) Version = new DrawingVersion { Name = (string)version.Attribute("Name"), IsCommitted = (bool)version.Attribute("Committed") };
            foreach (var c in root.Elements("Connection")) ConnectionManager.Connections.Add(new DataConnection { ConnectionString = c.Value });
            BaseMaps.AddRange(root.Elements("BaseMap").Select(b => b.Value));
            World = ReadWorld(root.Element("World")) ?? World;
            Limits = ReadWorld(root.Element("Limits")) ?? Limits;
        }

        public void Save()
        {
            var root = new XElement("Drawing", new XAttribute("Projection", ProjectionRecord),
                _props.Select(p => new XElement("Prop", new XAttribute("Name", p.Key), p.Value)),
                Version.IsEmpty ? null : new XElement("Version", new XAttribute("Name", Version.Name), new XAttribute("Committed", Version.IsCommitted)),
                ConnectionManager.Connections.Select(c => new XElement("Connection", c.ConnectionString)),
                BaseMaps.Select(b => new XElement("BaseMap", b)),
                WriteWorld("World", World), WriteWorld("Limits", Limits));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
            root.Save(FileName);
        }

        /// <summary>Hands each property of a drawing file to the callback, as ANSI bytes in unmanaged memory.</summary>
        public void ScanFile(string fileName, SylarelScanLoaderCallBack callBack)
        {
            foreach (var p in XElement.Load(fileName).Elements("Prop"))
            {
                byte[] bytes = Encoding.Default.GetBytes(p.Value);
                IntPtr memory = Marshal.AllocHGlobal(bytes.Length + 1);
                try
                {
                    Marshal.Copy(bytes, 0, memory, bytes.Length);
                    Marshal.WriteByte(memory, bytes.Length, 0);
                    if (callBack.Raise((string)p.Attribute("Name"), bytes.Length, memory)) break;
                }
                finally
                {
                    Marshal.FreeHGlobal(memory);
                }
            }
        }

        private static WorldType? ReadWorld(XElement e)
        {
            if (e == null) return null;
            double[] v = e.Value.Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new WorldType(v[0], v[1], v[2], v[3]);
        }

        private static XElement WriteWorld(string name, WorldType w)
        {
            return new XElement(name, string.Join(" ", new[] { w.Cll.X, w.Cll.Y, w.Cur.X, w.Cur.Y }.Select(d => d.ToString(CultureInfo.InvariantCulture))));
        }
    }

    public class HighlightFactory
    {
        public IntPtr ActiveWindowHandle { get { return SylarelApplication.MainWindow.Handle; } }
        public ISylarelObjectHighlight New(IntPtr window) { return new Highlight(); }

        private class Highlight : ISylarelObjectHighlight
        {
            public void Reset() { SylarelApplication.Current.Highlighted = null; }

            public void HighlightObject(ref bool is3DView, ZoomMode zoom, object layer, ref object obj, PPLineType points, int backRef)
            {
                SylarelApplication.Current.Highlighted = ((SylarelObject)obj).Wkt;
            }
        }
    }

    public class ReferenceManagerFactory
    {
        public IReferenceManager GetReferenceManager() { return new MapLayerManager(); }
    }

    /// <summary>
    /// The host application: the active drawing, its services, picks and the registries that a
    /// module fills on load (options pages, commands, workflow operator providers).
    /// </summary>
    public class SylarelApplication
    {
        private readonly Dictionary<Type, object> _interfaces = new Dictionary<Type, object>();

        private SylarelApplication()
        {
            RegisterInterface<ISylarelUtils>(new SylarelUtils());
            RegisterInterface<ISylarelLoadManager>(Sylarel);
            RegisterInterface<IDataProjectManager>(new DataProjectManager());
        }

        public static SylarelApplication Current { get; } = new SylarelApplication();
        public static Form MainWindow { get; set; }
        public static bool IsAvailable { get { return MainWindow != null; } }

        public SylarelDrawing Sylarel { get; } = new SylarelDrawing();
        public ReferenceManagerFactory ReferenceManagerFactory { get; } = new ReferenceManagerFactory();
        public HighlightFactory HighlightFactory { get; } = new HighlightFactory();
        public List<ISylarelOptionsCallback> OptionsPages { get; } = new List<ISylarelOptionsCallback>();
        public List<SylarelModuleCommand> Commands { get; } = new List<SylarelModuleCommand>();

        /// <summary>The highlighted geometry as WKT, or null.</summary>
        public string Highlighted { get; set; }

        /// <summary>Raised when the view is regenerated, so the host can show the drawing's state.</summary>
        public event EventHandler Regenerated;

        public T GetInterfaceByName<T>() where T : class
        {
            object o;
            return _interfaces.TryGetValue(typeof(T), out o) ? (T)o : null;
        }

        public void RegisterInterface<T>(T implementation) { _interfaces[typeof(T)] = implementation; }
        public void RegisterOptionsPage(ISylarelOptionsCallback page) { OptionsPages.Add(page); }
        public void RegisterCommand(SylarelModuleCommand command) { Commands.Add(command); }

        /// <summary>Runs a registered command whose name starts the text; REGEN regenerates the view.</summary>
        public CommandResult? ExecuteCommand(string text)
        {
            if (text.Trim().Equals("REGEN", StringComparison.OrdinalIgnoreCase))
            {
                Regen();
                return CommandResult.Success;
            }
            var command = Commands.OrderByDescending(c => c.Name.Length).FirstOrDefault(c => text.StartsWith(c.Name, StringComparison.OrdinalIgnoreCase));
            return command == null ? (CommandResult?)null : command.Execute(new SylarelCommandEventArgs(command.Name + text.Substring(command.Name.Length)));
        }

        public void SylarelCommandEx(string command) { ExecuteCommand(command); }
        public void Regen() { Regenerated?.Invoke(this, EventArgs.Empty); }
        public void SaveProject() { Sylarel.Save(); Regen(); }
        public PPLineType NewPoly() { return new PPLineType(); }

        public bool GetClosedArea(string prompt, PPLineType poly) { return PickDialog.Pick(prompt, poly, 3) && Close(poly); }
        public bool GetPolyLine(string prompt, PPLineType poly) { return PickDialog.Pick(prompt, poly, 2); }

        public bool GetPoint(string prompt, ref GCoor point)
        {
            var poly = new PPLineType();
            if (!PickDialog.Pick(prompt, poly, 1)) return false;
            point = poly[0];
            return true;
        }

        private static bool Close(PPLineType poly) { poly.PolyChangeToClosed(); return true; }
    }

    /// <summary>A pick on screen: the user types the coordinates, "x y" pairs separated by commas.</summary>
    public class PickDialog : Form
    {
        private readonly TextBox _coordinates = new TextBox { Name = "txtCoordinates", Dock = DockStyle.Top };

        private PickDialog(string prompt)
        {
            Text = prompt;
            Size = new System.Drawing.Size(420, 120);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            Controls.Add(_coordinates);
            Controls.Add(new Label { Text = prompt + " (x y, x y, ...)", Dock = DockStyle.Top });
            AcceptButton = ok;
            CancelButton = new Button { DialogResult = DialogResult.Cancel };
        }

        public static bool Pick(string prompt, PPLineType poly, int minPoints)
        {
            using (var dialog = new PickDialog(prompt))
            {
                while (dialog.ShowDialog(SylarelApplication.MainWindow) == DialogResult.OK)
                {
                    try
                    {
                        var points = dialog._coordinates.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(p => p.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                            .Select(v => new GCoor(v[0], v[1])).ToList();
                        if (points.Count >= minPoints && (minPoints > 1 || points.Count == 1))
                        {
                            poly.AddRange(points);
                            return true;
                        }
                    }
                    catch (FormatException) { }
                    catch (IndexOutOfRangeException) { }
                }
                return false;
            }
        }
    }

    /// <summary>Edits of a checked-out version go to its data file; a drawing stands for the version.</summary>
    internal class DataProjectManager : IDataProjectManager
    {
        public SylarelDrawing ActiveProject { get { return SylarelApplication.Current.Sylarel; } }

        public void BeginEdit(string drawingFile, string version)
        {
            SylarelDrawing drawing = ActiveProject;
            if (File.Exists(drawingFile)) drawing.Open(drawingFile);
            else drawing.New(drawingFile);
            drawing.Version.Name = version;
            drawing.Version.IsCommitted = false;
            drawing.ConnectionManager.Connections.Clear();
            drawing.ConnectionManager.Connections.Add(new DataConnection { ConnectionString = "Data Source=" + Path.Combine(Path.GetDirectoryName(Path.GetFullPath(drawingFile)), version + ".mdb") });
            drawing.IsEditing = true;
            SylarelApplication.Current.Regen();
        }

        public void EndEdit()
        {
            ActiveProject.IsEditing = false;
            SylarelApplication.Current.Regen();
        }
    }

    /// <summary>The tables of the active connection's data file, each a map layer.</summary>
    internal class MapLayerManager : IReferenceManager
    {
        private const string MapLayers = "MapLayer";
        private readonly List<SpatialTable> _tables = new List<SpatialTable>();

        public MapLayerManager()
        {
            var connections = SylarelApplication.Current.Sylarel.ConnectionManager.Connections;
            if (connections.Count == 0) return;
            string path = connections[0].ConnectionString.Substring("Data Source=".Length);
            if (!File.Exists(path)) return;
            var data = new DataSet();
            data.ReadXml(path, XmlReadMode.ReadSchema);
            foreach (DataTable table in data.Tables) _tables.Add(SpatialTable.From(table));
        }

        public int NumCategory { get { return 1; } }
        public INCReferenceCategory GetCategory(int index) { return new Category(); }
        public int NumReference(string pattern) { return pattern == MapLayers ? _tables.Count : 0; }
        public INCReference GetReference(string pattern, int index) { return new MapLayer(_tables[index]); }

        private class Category : INCReferenceCategory
        {
            public string GetParam(ReferenceParameterCode code, string defaultValue) { return code == ReferenceParameterCode.epcProgId ? MapLayers : defaultValue; }
        }

        private class MapLayer : INCReference, Workspace.ComponentModel.ISupportMapLayer
        {
            private readonly SpatialTable _table;
            public MapLayer(SpatialTable table) { _table = table; }
            public string Name { get { return _table.TableName; } }
            public bool GetDataSource(ref IDataTable table) { table = _table; return true; }
        }
    }
}

namespace Sylarel.Interop.Data
{
    public interface IDataRow
    {
        Topology.Geometries.Geometry Geometry { get; }
    }

    public interface IDataTable
    {
        bool IsClosed { get; }
        void Open();
        void Close();
        bool Next();
        IDataRow Current { get; }
    }
}

namespace Sylarel.Interop.Refman
{
    public enum ReferenceParameterCode { epcProgId, epcName }

    public interface INCReferenceCategory
    {
        string GetParam(ReferenceParameterCode code, string defaultValue);
    }

    public interface INCReference
    {
        string Name { get; }
    }

    public interface IReferenceManager
    {
        int NumCategory { get; }
        INCReferenceCategory GetCategory(int index);
        int NumReference(string pattern);
        INCReference GetReference(string pattern, int index);
    }
}

namespace Sylarel.Core.Win32
{
    public static class User32
    {
        /// <summary>Puts the control that owns the child handle into the control that owns the parent handle.</summary>
        public static IntPtr SetParent(IntPtr child, IntPtr parent)
        {
            Control c = Control.FromHandle(child), p = Control.FromHandle(parent);
            p.Controls.Add(c);
            // Win32 SetParent returns the window's previous parent, or null on failure. This stub
            // instead returns the new parent handle it was given, and it can move only windows
            // that Windows Forms controls own.
            return parent;
        }
    }
}

namespace Workspace.ComponentModel
{
    public interface ISupportMapLayer
    {
        bool GetDataSource(ref IDataTable table);
    }
}

namespace Sylarel.Interop
{
    /// <summary>A module's start: the host creates it when it loads the module and calls Initialize.</summary>
    public interface ISylarelModule
    {
        void Initialize();
    }
}
