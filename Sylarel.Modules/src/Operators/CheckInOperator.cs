/*
 * Configures a workflow operator that hands spatial data to a check-in transfer. Init builds the
 * user-facing variables and one spatial-table input, and Run reads their values only when it
 * executes. Run loads settings from the active NCZ into CvsDataTransfer and overlays the optional
 * directory, changes-file and confirmation choices. It can stop early if the invalid-geometry scan
 * finds a bad shape; otherwise ClientOperations.DoCheckin performs the transfer and its result is
 * returned.
 */
using Sylarel.Interop;
using Sylarel.Interop.Data;
using Sylarel.Interop.Extensions.BDialog;
using Sylarel.Modules.src.Utils;
using Sylarel.Workflow;
using Sylarel.Workflow.Variables;
using ZenbeRex.DataTransfer.src;
using ZenbeRex.DataTransfer;
using System;
using System.IO;
namespace Sylarel.Modules.src.Operators
{
    class CheckInOperator : EnterpriseClientOperatorBase
    {
        /// <summary>
        /// When true, Run scans every input table and refuses to check in if any row's geometry is
        /// invalid; the same flag is also passed to DoCheckin.
        /// </summary>
        ISylarelVariable _dontSendInvalidGeometries;
        ISylarelVariable _autoConfirmForInfoDialogs;
        /// <summary>
        /// Filled through the folder dialog in _outGoingDirectory_ButtonClicked; Run uses it only
        /// if that folder exists at run time.
        /// </summary>
        ButtonVariable _outGoingDirectory;
        /// <summary>
        /// Optional file path; an empty value leaves the settings' own ChangesXMLPath unchanged.
        /// </summary>
        ISylarelVariable _changesXMLPath;
        /// <summary>
        /// Overrides the settings' ConfirmCheckIn flag whenever it has a value; it defaults to
        /// true.
        /// </summary>
        ISylarelVariable _confirmCheckIn;
        const int VAR_INDEX_DONT_SEND_INVALID_GEO = 0;
        const string _guid = "{FD1FB1B5-F273-48AD-8BD9-167B8B70DF92}";
        /// <summary>
        /// Each instance, including those made by Clone, builds its variables through Init and gets
        /// the same fixed GUID.
        /// </summary>
        public CheckInOperator()
        {
            Init();
            GUID = _guid;
        }


        /// <summary>
        /// Operatörü başlat.
        /// </summary>
        private void Init()
        {
            //Stil özelliklerini ayarlıyoruz.
            Style.Caption = MultiLang.ml.ml_string(20,"Sylarel Enterprise Client Operatörleri") + "/" + MultiLang.ml.ml_string(119,"Jalnenia Server'a Veri Gönder");
            Style.Description = MultiLang.ml.ml_string(22,"Sunucudan indirilip güncellenmiş verilerin tekrardan sunucuya aktarılmasını sağlar.");
            Style.Comment = MultiLang.ml.ml_string(22,"Sunucudan indirilip güncellenmiş verilerin tekrardan sunucuya aktarılmasını sağlar.");

            // The boolean defaults are true for skipping invalid geometry and false for
            // auto-confirming info dialogs.
            _dontSendInvalidGeometries =
                SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(MultiLang.ml.ml_string(185,"Hatalı Geometri Var İse Gönderme"),
                MultiLang.ml.ml_string(208,"Hatalı geometri var ise gönderme işlemini durdurur."), true, VariableAttibutes.Basic);
            Variables.Add(_dontSendInvalidGeometries);

            _autoConfirmForInfoDialogs =
                SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(MultiLang.ml.ml_string(166,"Bilgi Diyaloglarını Otomatik Onayla"), "",
                                                                    false, VariableAttibutes.Advance);
            Variables.Add(_autoConfirmForInfoDialogs);

            _outGoingDirectory = new ButtonVariable(MultiLang.ml.ml_string(174,"Verilerin Yedekleneceği Dizin"),
                                                    MultiLang.ml.ml_string(175,"Sunucudan gönderilen dosya bu dizinde yedeklenir."), "",
                                                    VariableAttibutes.Advance, VariableType.Text, false, "", null);
            // Clicking the variable's button opens a folder picker that writes the chosen path
            // back into this variable.
            _outGoingDirectory.ButtonClicked += new ButtonVariable.ButtonClickedEventHandler(_outGoingDirectory_ButtonClicked);
            Variables.Add(_outGoingDirectory);

            _changesXMLPath =
                SylarelWorkflowFactory._Create_ISylarelVariable_FileSaveDialog(MultiLang.ml.ml_string(177,"Değişiklik Bilgisini Kaydet"),
                                                            MultiLang.ml.ml_string(178,"Sunucudan gelen değişiklik bilgisi belirtilen dosyaya"+
                                                            " kaydedilir."), "", VariableAttibutes.Advance,
                                                            "XML", MultiLang.ml.ml_string(181,"Kaydedilecek dosyayı seçin."),
                                                            MultiLang.ml.ml_string(180,"XML Dosyaları")+"(*.XML)|*.XML");
            Variables.Add(_changesXMLPath);

            _confirmCheckIn =
                SylarelWorkflowFactory._Create_ISylarelVariable_Boolean(MultiLang.ml.ml_string(182,"Sürümü Onayla"),
                MultiLang.ml.ml_string(183,"Bu işlem değişiklik bilgisi alındıktan sonra sunucuya onay bilgisinin gönderilip gönderilmeyeceğini" +
                " belirler.") + Environment.NewLine + MultiLang.ml.ml_string(184,"Onay bilgisi gönderilmez ise Veri Gönder işlemi tamamlanmamış olur."),
                true, VariableAttibutes.Advance);
            Variables.Add(_confirmCheckIn);

            Inputs.Add(SylarelWorkflowFactory._Create_ISylarelOperatorInput(Modules.src.Utils.EntClUtils.SylarelDataType.SYLAREL_SPATIAL_TABLE,MultiLang.ml.ml_string(176,"Konumsal Veri Koleksiyonu"), 0, -1));

            //Operatörün çıktı nesnesi olmadığından void döndürüyoruz
            Output = SylarelWorkflowFactory._Create_ISylarelOperatorOutput(EntClUtils.SylarelDataType.SYLAREL_VOID_DATATYPE, "");
        }

        /// <summary>
        /// Only a confirmed folder selection updates both the displayed text and the stored value,
        /// so cancelling keeps the previous folder. If the utils interface is unavailable, nothing
        /// happens.
        /// </summary>
        void _outGoingDirectory_ButtonClicked(ButtonVariable sender, int handle)
        {
            ISylarelUtils utils = SylarelApplication.Current.GetInterfaceByName<ISylarelUtils>();
            if (utils != null)
            {
                ISylarelFileOpen fileOpen = utils.DialogUtils.NewFileOpen();
                string path = "";
                if (fileOpen.SelectFolder(ref path))
                {
                    _outGoingDirectory.DisplayText = path;
                    _outGoingDirectory.Value = path;
                }
            }
        }

        /// <summary>
        /// The constructor rebuilds the variables, input and output through Init, then
        /// SylarelOperator.CloneTo is given this operator and the new one.
        /// </summary>
        public override ISylarelOperator Clone()
        {
            CheckInOperator newOper = new CheckInOperator();
            SylarelOperator.CloneTo(this, newOper);
            return newOper;
        }

        public override void Done()
        {
        }

        /// <summary>
        /// Returns true if any row in any data table of any input has a non-null geometry whose
        /// IsValid is false; rows without geometry count as valid. The scan keeps going after a
        /// hit, and if no progress bar is available no scan runs and false is returned.
        /// </summary>
        private bool ContainsInvalidGeometry()
        {
            bool containsInvalidGeo = false;
            ISylarelProgressBar pb = SylarelApplication.Current.GetInterfaceByName<ISylarelUtils>().ProgressBar;
            if(pb != null)
            {
                try
                {
                    // Progress is counted per input, not per row: with three inputs the bar moves
                    // to 1, 2 and 3 as each input's tables are finished.
                    pb._ShowPercent(Inputs.Count, 0, 0, MultiLang.ml.ml_string(153,"Geometri kontrolü yapılıyor..."));
                    for (int i = 0; i < Inputs.Count; i++)
                    {
                        // Every item of each input's data collection is checked.
                        for (int j = 0; j < Inputs.GetItem(i).DataCollection.Count; j++)
                        {
                            IDataTable dataTable = Inputs.GetItem(i).DataCollection.GetItem(j) as IDataTable;
                            if (dataTable != null)
                            {
                                // Tables are opened if needed for the scan, and only those are
                                // closed after it.
                                bool wasClosed = dataTable.IsClosed;
                                if (wasClosed)
                                    dataTable.Open();
                                while (dataTable.Next())
                                {
                                    IDataRow drw = dataTable.Current;
                                    if (drw.Geometry != null && !drw.Geometry.IsValid)
                                    {
                                        containsInvalidGeo = true;
                                    }
                                }
                                if (wasClosed)
                                    dataTable.Close();
                            }
                        }
                        pb._UpdatePercent(i + 1);
                    }
                }
                finally
                {
                    // Sits in the finally block so the progress display closes even if opening or
                    // reading a table throws.
                    pb._ClosePercent();
                }
                pb.Release();
            }

            return containsInvalidGeo;
        }

        /// <summary>
        /// Operatörün çalıştığı yer.
        /// </summary>
        public override ISylarelRunResult Run()
        {
            // Starts as a failure with an empty message; it is returned only when the geometry
            // check blocks the check-in.
            ISylarelRunResult result = SylarelWorkflowFactory._Create_ISylarelRunResult(false, string.Empty);
            // Settings are reloaded from the active NCZ on every run, and the service URL is taken
            // from them, so the overrides below are reapplied each time.
            CvsDataTransfer.Settings = EntClSettings.GetFromActiveNCZ();
            CvsDataTransfer.ServiceUrl = CvsDataTransfer.Settings.ServiceURL;
            if (_outGoingDirectory.Value != null && System.IO.Directory.Exists(_outGoingDirectory.Value.ToString()))
            {
                // A separator is appended so the stored directory ends in one, e.g. a chosen
                // folder C:\Backup becomes C:\Backup\ on Windows.
                CvsDataTransfer.Settings.OutGoingDirectory = _outGoingDirectory.Value.ToString() + Path.DirectorySeparatorChar;
            }
            if(_changesXMLPath.Value != null && !string.IsNullOrEmpty(_changesXMLPath.Value.ToString()))
            {
                CvsDataTransfer.Settings.ChangesXMLPath = _changesXMLPath.Value.ToString();
            }
            if(_confirmCheckIn.Value != null)
            {
                CvsDataTransfer.Settings.ConfirmCheckIn = (bool)_confirmCheckIn.Value;
            }

            // The scan runs only when the flag is set, because && skips ContainsInvalidGeometry
            // otherwise; a hit returns the failure result before any transfer starts.
            if((bool)_dontSendInvalidGeometries.Value && ContainsInvalidGeometry())
            {
                result.Success = false;
                result.Message = MultiLang.ml.ml_string(154,"Projenizde hatalı geometriler bulunmaktadır.") + MultiLang.ml.ml_string(155,"Gönderme işlemi tamamlanamadı.") 
                    + Environment.NewLine + MultiLang.ml.ml_string(156,"Geometri düzeltmeleri tamamlandıktan sonra projeyi tekrar gönderin.");
                return result;
            }

            // The last argument is always false here; the auto-confirm and invalid-geometry flags
            // are passed through as the user set them.
            return ClientOperations.DoCheckin(CvsDataTransfer,(bool)_autoConfirmForInfoDialogs.Value, (bool)_dontSendInvalidGeometries.Value, false);
        }
    }
}
