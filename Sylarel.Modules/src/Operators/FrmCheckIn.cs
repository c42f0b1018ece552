/*
 * Progress dialog that sends the active project's edits to the server. `ShowDialog` starts a
 * `BackgroundWorker` before the modal loop. The worker flushes edits on the UI thread, can scan
 * for invalid geometries, and copies and compresses the project MDB into an outgoing version
 * folder. It then asks the server for changes, lets the user review them unless auto-confirm is
 * on, and may check in. `StartGetChangesAsync` must set `_dataProjectManager` before the worker
 * reads it. The two flags coordinate the worker with the UI-thread `EndEdit`. The completion
 * handler turns the worker's result or error into `DialogResult`, which closes the dialog.
 */
using DevExpress.XtraWaitForm;
using Sylarel.Interop;
using Sylarel.Interop.Data;
using Sylarel.Interop.Refman;
using Sylarel.Modules.Properties;
using Sylarel.Modules.src.Utils;
using Sylarel.Modules.src.Utils.Users;
using Sylarel.Windows.Forms;
using MultiLang;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// FrmCheckIn
    /// </summary>
    public class FrmCheckIn : SylarelForm
    {
        #region Variables

        /// <summary>
        /// Client used for `GetChanges` and `CheckIn`. The constructor copies its `Settings` into
        /// `_settings`.
        /// </summary>
        private ZenbeRex.DataTransfer.SylarelDataTransfer _dataTransfer;

        private ZenbeRex.DataTransfer.src.EntClSettings _settings;

        /// <summary>
        /// When true, the worker skips the `FrmChanges` review and takes the server's conflict
        /// versions as accepted.
        /// </summary>
        private bool _autoConfirmForInfoDialogs;

        /// <summary>
        /// When true, the worker scans every map-layer table before sending and fails if any row
        /// has an invalid geometry.
        /// </summary>
        private bool _invalidGeoControl;

        /// <summary>
        /// Cached path. The `MdbPath` getter fills it only while it is null and only with a path
        /// that exists on disk.
        /// </summary>
        private string _mdbPath;

        /// <summary>
        /// Null until `StartGetChangesAsync` resolves it. Until then `MdbPath` can only return a
        /// value set from outside.
        /// </summary>
        private Data.Interop.IDataProjectManager _dataProjectManager;

        /// <summary>
        /// Set on the UI thread once `EndEdit` returns. The worker polls it before going on.
        /// </summary>
        private bool _isEndEditCompleted = false;

        /// <summary>
        /// Set when the `EndEdit` call fails, so the worker's polling loop cannot wait for a flag
        /// that will never be set.
        /// </summary>
        private bool _isAnyError = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Standart constructor
        /// </summary>
        /// <param name="dataTransfer"></param>
        /// <param name="autoConfirmForInfoDialogs"></param>
        /// <param name="invalidGeoControl"></param>
        public FrmCheckIn(ZenbeRex.DataTransfer.SylarelDataTransfer dataTransfer, bool autoConfirmForInfoDialogs = false, bool invalidGeoControl = false)
        {
            InitializeComponent();

            BannerLogo = Properties.Resources.Logo;
            Footer.Visible = false;

            // Texts go through `ml.ml_string`, which takes an id and a fallback string.
            PrimaryText = ml.ml_string(62, "Veri Gönderiliyor") + "...";
            SecondaryText = ml.ml_string(63, "Veri gönder işlem adımları izleniyor");
            this.progressPanel.Caption = ml.ml_string(5, "Lütfen Bekleyiniz");
            this.progressPanel.Description = ml.ml_string(109, "Veri Hazırlanıyor") + "...";

            _dataTransfer = dataTransfer;
            _settings = dataTransfer.Settings;
            _autoConfirmForInfoDialogs = autoConfirmForInfoDialogs;
            _invalidGeoControl = invalidGeoControl;
        }

        #endregion

        #region MdbPath

        /// <summary>
        /// MdbPath
        /// </summary>
        public string MdbPath
        {
            get
            {
                if (SylarelApplication.IsAvailable)
                {
                    // Only the first connection is read, and only while nothing is cached.
                    if (_mdbPath == null && _dataProjectManager != null && _dataProjectManager.ActiveProject.ConnectionManager != null && _dataProjectManager.ActiveProject.ConnectionManager.Connections.Count > 0)
                    {
                        // The connection string is split on ";" and the one part starting with
                        // "Data Source=" (any case) is kept. If more than one part matches,
                        // `SingleOrDefault` throws.
                        var path = _dataProjectManager.ActiveProject.ConnectionManager.Connections[0].ConnectionString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Where(p => p.StartsWith("Data Source=", StringComparison.CurrentCultureIgnoreCase)).SingleOrDefault();

                        if (string.IsNullOrEmpty(path))
                        {
                            return null;
                        }

                        // Cuts after the key, so "Provider=X;Data Source=C:\p\a.mdb" yields
                        // "C:\p\a.mdb".
                        path = path.Substring(path.IndexOf("Data Source=", StringComparison.CurrentCultureIgnoreCase) + "Data Source=".Length);
                        // A path that does not exist is not cached, so the getter returns null now
                        // and parses again on the next read.
                        if (File.Exists(path))
                        {
                            _mdbPath = path;
                        }
                    }
                }
                return _mdbPath;
            }
            set
            {
                _mdbPath = value;
            }
        }

        #endregion

        #region StartGetChangesAsync

        /// <summary>
        /// ShowDialog
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // The worker starts before the modal loop. Its completion handler, on the UI thread,
            // ends the dialog by setting `DialogResult`.
            this.StartGetChangesAsync();
            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Resolves the project manager on the calling thread first. A missing manager throws here,
        /// before the dialog is shown and before any worker starts.
        /// </summary>
        private void StartGetChangesAsync()
        {
            Data.Interop.IDataProjectManager dataProjectManager = null;

            if (SylarelApplication.IsAvailable)
            {
                dataProjectManager = SylarelApplication.Current.GetInterfaceByName<Data.Interop.IDataProjectManager>();
                if (dataProjectManager == null)
                {
                    throw new NullReferenceException("Beklenmeyen bir hata ile karşılaşıldı.");
                }
                this._dataProjectManager = dataProjectManager;
            }

            // Cancellation is off. Progress reports carry only the text for the panel.
            var getChangesWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = false,
            };

            getChangesWorker.DoWork += GetChanges_DoWork;
            getChangesWorker.RunWorkerCompleted += GetChangesWorkerCompleted;
            getChangesWorker.ProgressChanged += getChangesWorker_ProgressChanged;
            // The manager is passed as the argument, but `GetChanges_DoWork` reads the
            // `_dataProjectManager` field instead.
            getChangesWorker.RunWorkerAsync(dataProjectManager);
        }

        /// <summary>
        /// Runs on the UI thread. Every `ReportProgress` call in `DoWork` passes a string as the
        /// state.
        /// </summary>
        private void getChangesWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressPanel.Description = (string)e.UserState;
        }

        /// <summary>
        /// The whole scan runs inside one `CallOnUIThread` call. The flag captured by the lambda is
        /// returned after that call returns.
        /// </summary>
        private bool ContainsInvalidGeometry()
        {
            bool containsInvalidGeo = false;
            NETUtils.Threading.Utils.CallOnUIThread(() =>
            {
                IReferenceManager referenceManager = SylarelApplication.Current.ReferenceManagerFactory.GetReferenceManager();
                // Walks every category, then every reference matching the category's prog-id
                // pattern. Only references that are map layers with a data source are read.
                for (int cat = 0; cat < referenceManager.NumCategory; ++cat)
                {
                    INCReferenceCategory category = referenceManager.GetCategory(cat);
                    if (category != null)
                    {
                        string pattern = category.GetParam(ReferenceParameterCode.epcProgId, default);
                        for (int rin = 0, rinMax = referenceManager.NumReference(pattern); rin < rinMax; ++rin)
                        {
                            INCReference referencein = referenceManager.GetReference(pattern, rin);
                            if (referencein is Workspace.ComponentModel.ISupportMapLayer l)
                            {
                                IDataTable table = null;
                                if (l.GetDataSource(ref table))
                                {
                                    if (table != null)
                                    {
                                        // Closed tables are opened for the scan, and only those are
                                        // closed afterwards.
                                        bool wasClosed = table.IsClosed;
                                        if (wasClosed)
                                            table.Open();

                                        // `break` leaves only the row loop of the current table.
                                        // Once the flag is true the result cannot change back.
                                        while (table.Next())
                                        {
                                            IDataRow row = table.Current;
                                            if (row.Geometry != null)
                                            {
                                                if (row.Geometry.IsValid == false)
                                                {
                                                    containsInvalidGeo = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (wasClosed)
                                            table.Close();
                                    }
                                }
                            }
                        }
                    }
                }
            }, false);

            return containsInvalidGeo;
        }

        /// <summary>
        /// Reads the UI thread's culture so that strings built on the worker come out in the same
        /// language. The worker's own culture is the starting value.
        /// </summary>
        private System.Globalization.CultureInfo GetUICulture()
        {
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;

            NETUtils.Threading.Utils.CallOnUIThread(() =>
            {
                ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            }, false);

            return ci;
        }
        #endregion

        #region GetChangesBackgroundWorker

        /// <summary>
        /// The worker body. It runs `EndEdit` and waits for it, runs the optional geometry check,
        /// copies and compresses the MDB, calls `GetChanges`, reviews the changes and may call
        /// `CheckIn`. Each step reports a description first. Every return path sets `e.Result` to a
        /// `DialogResult`. Thrown exceptions reach the completion handler as `e.Error`.
        /// </summary>
        private void GetChanges_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;

            if (SylarelApplication.IsAvailable)
            {
                // Must come before the first `ml.ml_string` call, or progress texts would use the
                // worker thread's default culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = GetUICulture();
                try
                {
                    bw.ReportProgress(0, ml.ml_string(109, "Veri Hazırlanıyor") + "...");

                    // `EndEdit` is called on the UI thread. The completion flag is set only after
                    // it returns.
                    NETUtils.Threading.Utils.CallOnUIThread(() =>
                    {
                        _dataProjectManager.EndEdit();
                        _isEndEditCompleted = true;
                    }, false);
                }
                catch (Exception exc)
                {
                    // Marks the failure for the wait loop and rethrows, so the completion handler
                    // shows the error and cancels.
                    _isAnyError = true;

                    throw exc;
                }

                // Polls every 100 ms until `EndEdit` has finished, or a failure was flagged.
                while (!_isEndEditCompleted && !_isAnyError)
                {
                    System.Threading.Thread.Sleep(100);
                }

                if (_invalidGeoControl)
                {
                    bw.ReportProgress(0, ml.ml_string(200, "Veri kontrol ediliyor..."));

                    if (ContainsInvalidGeometry())
                    {
                        throw new Exception(ml.ml_string(154, "Projenizde hatalı geometriler bulunmaktadır.") + ml.ml_string(155, "Gönderme işlemi tamamlanamadı.") + Environment.NewLine + ml.ml_string(156, "Geometri düzeltmeleri tamamlandıktan sonra projeyi tekrar gönderin."));
                    }
                }
            }

            // Read only after `EndEdit`. When there is no MDB file, the result is `Cancel` without
            // contacting the server.
            string mdbPath = this.MdbPath;
            if (File.Exists(mdbPath))
            {
                // The parts are joined without a separator. `OutGoingDirectory` "C:\Out\" and
                // version "V12" give folder "C:\Out\V12" and file "C:\Out\V12\V12.mdb".
                string destfolder = string.Format("{0}{1}", _settings.OutGoingDirectory, _settings.CheckOutVersion);
                string newmdbName = string.Format(@"{0}\{1}.mdb", destfolder, _settings.CheckOutVersion);

                Directory.CreateDirectory(destfolder);
                // The copy overwrites any earlier file, so the server receives a snapshot rather
                // than the live project file.
                File.Create(newmdbName).Close();
                File.Copy(mdbPath, newmdbName, true);

                bw.ReportProgress(0, ml.ml_string(201, "Değişiklik bilgisi isteniyor..."));

                byte[] data = CompressionHelper.CompressData(newmdbName);
                ZenbeRex.DataTransfer.ChangeInfo changeInfo = _dataTransfer.GetChanges(_settings.Project.Name, _settings.Template.Name, _settings.CheckOutVersion, data);
                // When the server reports no change, an `ApplicationException` is thrown. The
                // completion handler shows it and cancels.
                if (changeInfo.HasChange)
                {
                    // The server's change XML is saved only when a path is configured.
                    if (!string.IsNullOrEmpty(_settings.ChangesXMLPath))
                        changeInfo.OriginalXML.Save(_settings.ChangesXMLPath);

                    string[] conflictVersions = null;
                    // State of the review: 0 undecided, 1 accepted, -1 rejected.
                    int getChangesResult = 0;

                    if (_autoConfirmForInfoDialogs)
                    {
                        conflictVersions = changeInfo.ConflictVersions;
                        getChangesResult = 1;
                    }
                    else
                    {
                        while (getChangesResult == 0)
                        {
                            // `Invoke` runs the review form on the UI thread and blocks the worker
                            // until it closes. This form is hidden meanwhile and shown again even
                            // when the review throws. After one pass the state is 1 or -1, so the
                            // loop ends.
                            base.Invoke(new Action(() =>
                            {
                                try
                                {
                                    this.Visible = false;

                                    using (FrmChanges frmchanges = new FrmChanges(changeInfo))
                                    {
                                        if (frmchanges.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                                        {
                                            conflictVersions = changeInfo.ConflictVersions;
                                            getChangesResult = 1;
                                        }
                                        else
                                        {
                                            getChangesResult = -1;
                                        }
                                    }
                                }
                                finally
                                {
                                    this.Visible = true;
                                }
                            }));

                            Thread.Sleep(30);
                            Application.DoEvents();
                        }
                    }

                    if (getChangesResult == 1)
                    {
                        // When `ConfirmCheckIn` is off, an accepted review ends with `OK` and
                        // `CheckIn` is never called.
                        if (_dataTransfer.Settings.ConfirmCheckIn)
                        {
                            bw.ReportProgress(0, ml.ml_string(202, "Veri Gönderiliyor..."));
                            // Sends the accepted conflict versions. A false return becomes
                            // `Cancel`.
                            bool checkIn = _dataTransfer.CheckIn(_settings.Project.Name, _settings.Template.Name, _settings.CheckOutVersion, conflictVersions);
                            if (checkIn)
                            {
                                e.Result = System.Windows.Forms.DialogResult.OK;
                            }
                            else
                            {
                                e.Result = System.Windows.Forms.DialogResult.Cancel;
                            }
                        }
                        else
                        {
                            e.Result = System.Windows.Forms.DialogResult.OK;
                        }
                    }
                    else
                    {
                        e.Result = System.Windows.Forms.DialogResult.Cancel;
                    }
                }
                else
                {
                    throw new ApplicationException(ml.ml_string(64, "Sürüme ait değişiklik bulunamadı."));
                }
            }
            else
            {
                e.Result = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        /// <summary>
        /// A failure is shown and cancels; otherwise the result that `DoWork` chose ends the
        /// dialog.
        /// </summary>
        private void GetChangesWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                FormMessage.Show(e.Error);
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // `DoWork` sets `e.Result` to a `DialogResult` on every path that does not throw,
                // so this cast holds.
                this.DialogResult = (DialogResult)e.Result;
            }
        }

        #endregion

        #region Designer Codes

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCheckIn));
            this.progressPanel = new DevExpress.XtraWaitForm.ProgressPanel();
            this.SuspendLayout();
            // 
            // progressPanel
            // 
            this.progressPanel.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("progressPanel.Appearance.BackColor")));
            this.progressPanel.Appearance.Options.UseBackColor = true;
            this.progressPanel.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("resource.Font")));
            this.progressPanel.AppearanceCaption.Options.UseFont = true;
            this.progressPanel.AppearanceDescription.Font = ((System.Drawing.Font)(resources.GetObject("resource.Font1")));
            this.progressPanel.AppearanceDescription.Options.UseFont = true;
            resources.ApplyResources(this.progressPanel, "progressPanel");
            this.progressPanel.Name = "progressPanel";
            // 
            // FrmCheckIn
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCheckIn";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraWaitForm.ProgressPanel progressPanel;

        #endregion
    }
}
