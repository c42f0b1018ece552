/*
 * Progress dialog that checks a server replica out into a local incoming version folder.
 * `ShowDialog` first lists unfinished replicas that overlap the geometry and may stop with
 * `Cancel`. Then a chain of asynchronous steps runs: the checkout call, a file download, and a
 * worker that unpacks the archive and moves its files up. Any error goes through `ShowError`,
 * which shows it and closes with `Cancel`. Success ends in `CloseForm(false)`, which renames an
 * extracted .NCZ to the version name. `Response` is set by the first completion handler and read
 * by every later step.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;
using Sylarel;
using Sylarel.Data.Filtering;
using Sylarel.IO;
using Sylarel.Modules.Properties;
using Sylarel.Modules.src.Utils;
using Sylarel.Topology.Geometries;
using Sylarel.Windows.Forms;
using MultiLang;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// FrmCheckOut
    /// </summary>
    public class FrmCheckOut : SylarelForm
    {
        #region VARIABLE
        ZenbeRex.DataTransfer.SylarelDataTransfer _dataTransfer;

        ZenbeRex.DataTransfer.src.EntClSettings _settings;

        Geometry _checkOutGeometry;

        bool _autoConfirmForInfoDialogs;

        /// <summary>
        /// Null until `RunWorkerCompleted` receives a checkout result. The extraction, `CloseForm`
        /// and `CheckOutVersion` all read it, so they depend on a result having arrived first.
        /// </summary>
        ZenbeRex.DataTransfer.CheckOutResult Response;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Standart form constructor.
        /// </summary>
        public FrmCheckOut(ZenbeRex.DataTransfer.SylarelDataTransfer dataTransfer, ZenbeRex.DataTransfer.src.EntClSettings settings, Geometry geo, bool autoConfirmForInfoDialogs = false)
        {
            InitializeComponent();

            BannerLogo = Properties.Resources.Logo;
            Footer.Visible = false;

            PrimaryText = ml.ml_string(65, "Veri İndiriliyor") + "...";
            SecondaryText = ml.ml_string(66, "Veri indir işlemi adımları izleniyor");
            this.progressPanel.Caption = ml.ml_string(5, "Lütfen Bekleyiniz");
            this.progressPanel.Description = ml.ml_string(65, "Veri İndiriliyor") + "...";
            this._checkOutGeometry = geo;
            this._dataTransfer = dataTransfer;
            this._settings = settings;
            _autoConfirmForInfoDialogs = autoConfirmForInfoDialogs;
        }
        #endregion

        #region ACTIONS
        /// <summary>
        /// ShowDialog
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            // Runs synchronously on the caller's thread, before this form appears.
            var results = _dataTransfer.GetReplicaCheckOuts(_settings.Project.Name, _settings.Template.Name, this._checkOutGeometry);

            if (results.Length > 0)
            {
                var frmConflict = new FrmConflictReplicas(ml.ml_string(67, "Sürüme ait seçim alanı ile çakışan tamamlanmamış sürümler tespit edildi.") + ml.ml_string(68, "Çakışan sürümlere ait bilgiler aşağıda listelenmiştir.") + ml.ml_string(69, "İşleme devam edilsin mi?"), CVSMessageIcon.Warning);
                frmConflict.AddReplicas(results);
                // With auto-confirm on, the conflict form is filled but never shown and the
                // checkout goes on. On `Cancel` this method returns without showing the progress
                // form.
                if (!_autoConfirmForInfoDialogs && frmConflict.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    return DialogResult;
                }
            }

            // No progress is reported here. The panel text changes only during the download.
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            backgroundWorker.DoWork += CheckOut_DoWork;
            backgroundWorker.RunWorkerAsync();
            return base.ShowDialog(owner);
        }

        #region Check Out

        private void CheckOut_DoWork(object sender, DoWorkEventArgs e)
        {
            // Selects features that intersect the geometry. The settings decide version creation,
            // the version name, the attribute filter and one-to-many relations.
            e.Result = _dataTransfer.CheckOut(_settings.Project.Name, _settings.Template.Name, _checkOutGeometry, false, OgcSpatialOperatorType.Intersects, _settings.CreateVersionOnCheckOut, _settings.CheckOutVersion, _settings.SozelFiltre, _settings.AllowOneToManyRelationship);
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ShowError(e.Error);
                return;
            }

            // A null result closes with `Cancel`.
            if (e.Result != null)
            {
                Response = e.Result as ZenbeRex.DataTransfer.CheckOutResult;

                // With `InComingDirectory` "C:\In" and version "V7", the download goes to
                // "C:\In\V7\V7.mdb".
                string destfolder = string.Format("{0}\\{1}", _settings.InComingDirectory, Response.Version);
                string destFile = string.Format("{0}\\{1}.mdb", destfolder, Response.Version);

                Directory.CreateDirectory(destfolder);

                // Not disposed here; `DownloadFileCompleted` disposes it through `sender`.
                WebClient webClient = new WebClient();

                webClient.UseDefaultCredentials = true;

                // Progress events marshal the text to the UI thread. Any exception from `Invoke`
                // is ignored, so a failed progress update never stops the download.
                webClient.DownloadProgressChanged += (senderDP, eDP) =>
                {
                    try
                    {
                        base.Invoke(new Action(() =>
                        {
                            this.progressPanel.Description = string.Format(ml.ml_string(65, "Veri İndiriliyor") + ", %{0}", eDP.ProgressPercentage);
                            this.progressPanel.Update();
                        }));
                    }
                    catch
                    {

                    }
                };

                webClient.DownloadFileCompleted += DownloadFileCompleted;
                // "&GZip=1" is appended as written, so a URL ending in "?id=5" becomes
                // "?id=5&GZip=1".
                webClient.DownloadFileAsync(new Uri(Response.DownloadURL + "&GZip=1"), destFile);
            }
            else
            {
                this.CloseForm(true);
            }
        }

        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            using WebClient webClient = sender as WebClient;
            if (e.Error != null)
            {
                ShowError(e.Error);
                return;
            }

            Exception exception;
            // Even a finished download fails here when `ValidateResponse` returns false; its
            // exception is shown and the form cancels.
            if (!EntClUtils.ValidateResponse(webClient, out exception))
            {
                ShowError(exception);
                return;
            }

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += ExtractData_DoWork;
            backgroundWorker.RunWorkerCompleted += ExtractData_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync(e.UserState);
        }

        /// <summary>
        /// Unpacks the downloaded file into a "temp" subfolder, either as a zip or as GZip, then
        /// moves the files up into the version folder. The paths are rebuilt from `Response`, as in
        /// `RunWorkerCompleted`.
        /// </summary>
        private void ExtractData_DoWork(object sender, DoWorkEventArgs e)
        {
            using WebClient webClient = new WebClient();
            webClient.UseDefaultCredentials = true;

            string destfolder = string.Format("{0}\\{1}", _settings.InComingDirectory, Response.Version);
            string destFile = string.Format("{0}\\{1}.mdb", destfolder, Response.Version);

            string extractfolder = System.IO.Path.Combine(destfolder, "temp");

            Directory.CreateDirectory(extractfolder);

            if (Compression.IsZipStream(destFile))
            {
                // The full path ends with exactly one separator, so the prefix test below rejects
                // a sibling such as "C:\In\V7\temp2\x".
                string extractRoot = Path.GetFullPath(extractfolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                using (System.IO.FileStream fis = new System.IO.FileStream(destFile, System.IO.FileMode.Open))
                {
                    foreach (ZipEntry item in ZipFile.Open(fis))
                    {
                        string fileName = item.Name;
                        // .MDB and .NCZ entries are renamed to the version plus the entry's own
                        // extension: "data.ncz" with version V7 becomes "V7.ncz".
                        if (fileName.EndsWith(".MDB", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith(".NCZ", StringComparison.OrdinalIgnoreCase))
                        {
                            fileName = Response.Version + Path.GetExtension(fileName);
                        }
                        string targetPath = Path.GetFullPath(Path.Combine(extractfolder, fileName));
                        // An entry that resolves outside the temp folder, such as "..\x", stops
                        // the whole extraction with an error.
                        if (!targetPath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidDataException(string.Format("Invalid archive entry name: {0}", item.Name));
                        }
                        File.WriteAllBytes(targetPath, item.ByteContent);
                    }
                }
            }
            else
            {
                using (System.IO.FileStream fis = new System.IO.FileStream(destFile, System.IO.FileMode.Open))
                {
                    Sylarel.IO.Compression.GZip.ExtractPath(fis, extractfolder);
                }
            }

            // Each file is copied over any file of the same name and then deleted, so that the
            // temp folder can be removed afterwards with a non-recursive `Directory.Delete`.
            foreach (string item in Directory.GetFiles(extractfolder))
            {
                File.Copy(item, Path.Combine(destfolder, Path.GetFileName(item)), true);
                File.Delete(item);
            }

            if (Directory.Exists(extractfolder))
            {
                Directory.Delete(extractfolder);
            }
        }

        private void ExtractData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ShowError(e.Error);
                return;
            }

            this.CloseForm(false);
        }
        #endregion

        private void ShowError(Exception e)
        {
            FormMessage.Show(e);
            this.CloseForm(true);
        }

        /// <summary>
        /// Setting `DialogResult` closes the modal form. Only on `OK` is the first .NCZ found in
        /// the version folder moved to "{Version}.NCZ".
        /// </summary>
        private void CloseForm(bool cancel)
        {
            this.DialogResult = cancel ? DialogResult.Cancel : DialogResult.OK;

            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = "";

                // The folder used by the download, whether or not `InComingDirectory` ends with a
                // separator.
                string[] files = Directory.GetFiles(Path.Combine(_settings.InComingDirectory, Response.Version), "*.NCZ");

                if (files.Length > 0)
                {
                    filePath = files[0];
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    string destFile = Path.Combine(Path.Combine(this._settings.InComingDirectory, Response.Version), Response.Version + ".NCZ");

                    File.Move(filePath, destFile);
                }
            }
        }

        /// <summary>
        /// Valid only after a checkout result has set `Response`.
        /// </summary>
        public string CheckOutVersion
        {
            get
            {
                return Response.Version;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCheckOut));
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
            // FrmCheckOut
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCheckOut";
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
