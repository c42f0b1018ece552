/*
 * Workflow operator that outputs a spatial table of geometries. `Init` declares one spatial input,
 * a spatial output and four settings: geometry type, count, base-map file and selection mode.
 * `Run` reads those settings and can load the base map. It collects geometries by screen pick, the
 * current view's world or the project limits, and writes them as text into a one-column table.
 * `Pick` turns a type index into a point, closed-area or polyline prompt.
 */
using Sylarel.Data;
using Sylarel.Interop;
using Sylarel.Interop.NMath;
using Sylarel.Modules.src.Utils;
using Sylarel.Topology.Geometries;
using Sylarel.Workflow;
using MultiLang;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Sylarel.Modules.src.Operators
{
    class SelectGeometryOperator : EnterpriseClientOperatorBase
    {
        ISylarelVariable _geometryType;
        ISylarelVariable _count;
        ISylarelVariable _altlik;
        ISylarelVariable _geometrySelection;
        /// <summary>
        /// Fixed id set in the constructor, so every instance and clone carries the same GUID.
        /// </summary>
        const string _guid = "{3EF3DFE4-2872-4222-8D4C-ABDD3FA67A06}";

        /// <summary>
        /// The order matters: the combo-box variables store indices into these arrays. `Pick` reads
        /// type 0 as point, 1 as area and 2 as line, and `Run` stops after the first pick when the
        /// count index is 1.
        /// </summary>
        string[] _geometryTypes = new string[] { ml.ml_string(89, "Nokta"), ml.ml_string(90, "Alan"), ml.ml_string(91, "Çizgi") };
        string[] _counts = new string[] { ml.ml_string(99, "Çok"), ml.ml_string(98, "Tek") };
        /// <summary>
        /// `Run` reads index 0 as screen picking, 1 as the view's world extent and 2 as the project
        /// limits.
        /// </summary>
        string[] _geometrySelectionList = new string[] { ml.ml_string(220, "Ekrandan Seç"), ml.ml_string(221, "Aktif Ekran Limiti"), ml.ml_string(222, "Proje Limiti") };


        /// <summary>
        /// Konstruktör
        /// </summary>
        public SelectGeometryOperator()
        {
            this.Init();
            this.GUID = _guid;
        }

        private void Init()
        {
            DefaultBackColor = Color.MintCream;
            DefaultIconColor = Color.LightSteelBlue;
            ForeColor = Color.Black;

            Style.Caption = ml.ml_string(20, "Sylarel Enterprise Client Operatörleri") + "/" + ml.ml_string(92, "Geometri Seç");
            Style.Description = ml.ml_string(93, "Geometri seçim işlemini yapar.");
            Style.Comment = ml.ml_string(93, "Geometri seçim işlemini yapar.");

            Inputs.Add(SylarelWorkflowFactory._Create_ISylarelOperatorInput(EntClUtils.SylarelDataType.SYLAREL_SPATIAL_TABLE, ml.ml_string(94, "Konumsal Veri Yığını"), 0, 1));
            Output = SylarelWorkflowFactory._Create_ISylarelOperatorOutput(EntClUtils.SylarelDataType.SYLAREL_SPATIAL_TABLE, ml.ml_string(94, "Konumsal Veri Yığını"));

            // Defaults: type index 1 (area), count index 1 (one pick only) and selection index 0
            // (screen).
            _geometryType = SylarelWorkflowFactory._Create_ISylarelVariable_ComboBoxSelectedIndex(ml.ml_string(95, "Geometri Tipi"), ml.ml_string(96, "Seçilecek geometri tipini belirtiniz."), _geometryTypes.ToList(), 1, VariableAttibutes.Input, "", true, false, true);
            this.Variables.Add(_geometryType);

            _count = SylarelWorkflowFactory._Create_ISylarelVariable_ComboBoxSelectedIndex(ml.ml_string(97, "Sayı"), "", _counts.ToList(), 1, VariableAttibutes.Input, "", true, false, true);
            this.Variables.Add(_count);

            // File variable filtered to *.NCZ. Unlike the other variables it uses
            // `VariableAttibutes.None`.
            _altlik = SylarelWorkflowFactory._Create_ISylarelVariable_FileOpenDialog(ml.ml_string(100, "Altlık"), ml.ml_string(101, "Altlık dosya konumunu seçiniz."), "", VariableAttibutes.None, "NCZ", ml.ml_string(102, "Altlık Seç"), ml.ml_string(103, "Sylarel Dosyaları") + "(*.NCZ)|*.NCZ");
            this.Variables.Add(_altlik);

            _geometrySelection = SylarelWorkflowFactory._Create_ISylarelVariable_ComboBoxSelectedIndex(ml.ml_string(217, "Geometri Seçimi"), ml.ml_string(218, "Geometri seçiminin nasıl yapılacağını belirtin.") + " " + ml.ml_string(219, "Ekrandan seçilebileceği gibi aktif ekran limitleri veya proje limitleri de çıktı olarak sunulabilir."), _geometrySelectionList.ToList(), 0, VariableAttibutes.Input, "", true, false, true);
            this.Variables.Add(_geometrySelection);
        }

        #region SylarelOperator Members

        /// <summary>
        /// Operatörün kopyasını oluştur
        /// </summary>
        /// <returns>Yeni bir kopya</returns>
        public override ISylarelOperator Clone()
        {
            // The new instance runs `Init` again in its constructor before `CloneTo` copies this
            // operator's state onto it.
            SelectGeometryOperator oper = new SelectGeometryOperator();
            SylarelOperator.CloneTo(this, oper);
            return oper;
        }

        /// <summary>
        /// Loads the base map when one is set, then takes the geometries: picked on screen by the
        /// chosen type (one, or many until the pick is cancelled), the current view's world or the
        /// project limits. They go into the output spatial table, the next operator's input.
        /// </summary>
        public override ISylarelRunResult Run()
        {
            ISylarelRunResult result = SylarelWorkflowFactory._Create_ISylarelRunResult(false, string.Empty);
            SylarelApplication application = SylarelApplication.Current;

            // A null or empty value means no base map is loaded. A path to a missing file fails
            // the run with a message naming it.
            string altlik = _altlik.Value == null ? null : _altlik.Value.ToString();
            if (!string.IsNullOrEmpty(altlik))
            {
                if (!File.Exists(altlik))
                {
                    result.Message = ml.ml_string(88, "Altlık dosyası bulunamadı.") + Environment.NewLine + ml.ml_string(111, "Aranılan Dosya") + ":" + Environment.NewLine + altlik;
                    return result;
                }
                // Inserts the file into the drawing, then REGEN redraws it.
                application.GetInterfaceByName<ISylarelLoadManager>().InsertFile(altlik, false);
                application.SylarelCommandEx("REGEN");
            }

            var geometries = new List<Geometry>();
            // A value outside 0–2 adds nothing, so the run ends unsuccessful.
            switch (Convert.ToInt32(_geometrySelection.Value))
            {
                case 0:
                    Geometry picked;
                    // Picks repeat until one is cancelled. With count index 1 the loop stops after
                    // the first geometry.
                    while ((picked = Pick(Convert.ToInt32(_geometryType.Value))) != null)
                    {
                        geometries.Add(picked);
                        if (Convert.ToInt32(_count.Value) == 1) break;
                    }
                    break;
                case 1:
                    geometries.Add(application.Sylarel.World.ToPolyLine().ToGeometry());
                    break;
                case 2:
                    geometries.Add(application.Sylarel.Limits.ToPolyLine().ToGeometry());
                    break;
            }

            // With no geometries the result stays unsuccessful with an empty message, and `Output`
            // keeps whatever it held before.
            if (geometries.Count > 0)
            {
                var table = new SpatialTable();
                table.Columns.Add(SpatialTable.GeometryColumn);
                foreach (Geometry geometry in geometries)
                {
                    // Each geometry becomes one row whose only cell is its text form.
                    table.Rows.Add(geometry.ToText(true));
                }
                Output.DataCollection.Clear();
                Output.DataCollection.Add(table);
                result.Success = true;
            }
            return result;
        }

        /// <summary>0 = point, 1 = area, 2 = line; null when the pick is cancelled.</summary>
        private Geometry Pick(int geometryType)
        {
            // A fresh poly per call, so geometries from earlier picks are not mixed in.
            PPLineType poly = SylarelApplication.Current.NewPoly();
            string prompt = _geometryTypes[geometryType];
            bool picked;
            if (geometryType == 0)
            {
                GCoor point = new GCoor();
                picked = SylarelApplication.Current.GetPoint(prompt, ref point);
                // The point is added even when the pick fails; that poly is discarded because null
                // is returned.
                poly.Add(point);
            }
            else if (geometryType == 1)
            {
                picked = SylarelApplication.Current.GetClosedArea(ml.ml_string(87, "Alan Seçiniz"), poly);
            }
            else
            {
                picked = SylarelApplication.Current.GetPolyLine(prompt, poly);
            }
            // Cancelling returns null, which ends the loop in `Run`.
            return picked ? poly.ToGeometry() : null;
        }

        /// <summary>
        /// Operatörün işleri bitince temizlenmesi için çağrılır.
        /// </summary>
        public override void Done()
        {
        }
        #endregion
    }
}
