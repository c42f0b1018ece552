/*
 * Lets the user choose a service address, a project on that service and a template in that
 * project, plus two workflow file paths, and exposes these choices through read-only properties.
 * Choosing or entering a service calls FillProjects, which logs in and fills the project list.
 * Choosing a project clears the templates, then logs in and fills them. The lists cascade: a new
 * service selection empties the projects, and a new project selection empties the templates.
 * EntClUtils.CvsDataTransfer is shared state: Init may replace its Settings and restores the
 * combos from them, and FillProjects points its ServiceUrl at the chosen address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Sylarel.Interop.Extensions.BDialog;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;
using Sylarel.Interop;
using Sylarel.Modules.src.Utils;
using CVSMessageIcon = Sylarel.Modules.src.Utils.CVSMessageIcon;

namespace Sylarel.Modules.src.GlobalSettings
{
    public class UcGlobalSettings : XtraUserControl
    {
        /// <summary>
        /// Only Init turns this off, and only while it restores the saved project selection. While
        /// it is false, cmbProjects_SelectedIndexChanged still clears the templates but skips the
        /// login and the template fetch.
        /// </summary>
        private bool _showLoginWindow = true;
        public UcGlobalSettings()
        {
            // InitializeComponent has to run first, because Init subscribes to the
            // designer-created combos and adds buttons to them, and those fields are null before
            // it runs.
            InitializeComponent();
            Init();
        }

        #region SearchControlInit

        /// <summary>
        /// Kept as fields so cmbServerServiceAddress_ButtonClick can tell them apart by reference
        /// from the designer's dropdown button. A click on any other button of that combo matches
        /// neither field and is ignored.
        /// </summary>
        private DevExpress.XtraEditors.Controls.EditorButton btnGetProjectsAndTemplates;
        private DevExpress.XtraEditors.Controls.EditorButton btnRefresh;


        private void Init()
        {
            cmbServerServiceAddress.ButtonClick += cmbServerServiceAddress_ButtonClick;
            cmbServerServiceAddress.KeyDown += cmbServerServiceAddress_KeyDown;

            cmbServerServiceAddress.SelectedIndexChanged += cmbServerServiceAddress_SelectedIndexChanged;
            cmbProjects.SelectedIndexChanged += cmbProjects_SelectedIndexChanged;
            btnAfterCheckOut.ButtonClick += btnAfterCheckOut_ButtonClick;
            btnBeforeCheckIn.ButtonClick += btnBeforeCheckIn_ButtonClick;


            btnGetProjectsAndTemplates =
                new DevExpress.XtraEditors.Controls.EditorButton
                {
                    ToolTip = MultiLang.ml.ml_string(196, "Proje ve Şablonları Getir"),
                    Image = Sylarel.Modules.Properties.Resources.GetProjectsAndTemplates_16x16,
                    Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph
                };

            btnRefresh = new DevExpress.XtraEditors.Controls.EditorButton
            {
                ToolTip = MultiLang.ml.ml_string(45, "Servisleri Güncelle"),
                Image = Sylarel.Modules.Properties.Resources.database_refresh_16x16,
                Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph
            };

            // These buttons are added after the dropdown button created by the designer.
            cmbServerServiceAddress.Properties.Buttons.Add(btnGetProjectsAndTemplates);
            cmbServerServiceAddress.Properties.Buttons.Add(btnRefresh);
            // Passing false keeps startup silent when no service URLs are found; only the refresh
            // button asks for the error message.
            RefreshServices(false);


            // Saved settings from the active drawing replace the transfer settings before the
            // combos are filled from them.
            if (EntClSettings.IsExistInActiveNCZ)
            {
                // The whole Settings object is replaced, so anything the transfer held before is
                // lost once a saved configuration exists.
                EntClUtils.CvsDataTransfer.Settings = EntClSettings.GetFromActiveNCZ();

                
                var serviceUrl = EntClUtils.CvsDataTransfer.Settings.ServiceURL;
                if (!string.IsNullOrEmpty(serviceUrl))
                {
                    // This matches what FillProjects does when the user loads projects, so the
                    // transfer points at the saved address even though no login happens here.
                    EntClUtils.CvsDataTransfer.ServiceUrl = serviceUrl;
                    // The saved URL may not be among those returned by GetServiceURLs. Adding it
                    // first keeps SelectService from getting index -1 and leaving nothing
                    // selected.
                    AddService(serviceUrl);
                    // The service must be selected before the saved project is added, because
                    // selecting a service clears the project list.
                    SelectService(serviceUrl);
                }

                if (!string.IsNullOrEmpty(EntClUtils.CvsDataTransfer.Settings.Project.Name))
                {
                    // The project comes from the saved settings without contacting the service, so
                    // the list holds only this one entry until the user loads projects again.
                    AddProject(EntClUtils.CvsDataTransfer.Settings.Project);
                    try
                    {
                        // Selecting the saved project would otherwise raise the login prompt and a
                        // template fetch while the panel is being built. The flag is reset in the
                        // finally block so an exception cannot leave later project changes
                        // silently skipping login.
                        _showLoginWindow = false;
                        SelectCombo(cmbProjects, EntClUtils.CvsDataTransfer.Settings.Project.Name);
                    }
                    finally
                    {
                        _showLoginWindow = true;
                    }
                 
                }
                
               
                // This runs after the project selection, because selecting a project clears the
                // template list.
                if (!string.IsNullOrEmpty(EntClUtils.CvsDataTransfer.Settings.Template.Name))
                {
                    // As with the project, only the saved template is listed until a project
                    // change fetches the full list.
                    AddTemplate(EntClUtils.CvsDataTransfer.Settings.Template);
                    SelectCombo(cmbTemplates, EntClUtils.CvsDataTransfer.Settings.Template.Name);
                }
                // Both paths are restored exactly as saved, so they can be empty when nothing was
                // stored.
                btnAfterCheckOut.Text = EntClUtils.CvsDataTransfer.Settings.FileAfterCheckOut;
                btnBeforeCheckIn.Text = EntClUtils.CvsDataTransfer.Settings.FileBeforeCheckIn;
            }
        }

        #region ButtonClick

        private void btnBeforeCheckIn_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // If the utilities interface or its dialog is unavailable, the click does nothing.
            var sylarelUtils = SylarelApplication.Current.GetInterfaceByName<ISylarelUtils>();


            if (sylarelUtils != null)
            {
                var fileOpenDialog = sylarelUtils.DialogUtils.NewFileOpen();

                if (fileOpenDialog != null)
                {
                    // The file pattern is added outside the localized text, so a translation
                    // changes only the description. The part after the bar is the pattern the
                    // dialog matches.
                    fileOpenDialog.SetFilter(
                        MultiLang.ml.ml_string(172, "İş Akışı Dosyaları") +
                        "(*.NWF;*.NWFX)|*.NWF;*.NWFX");
                    fileOpenDialog.SetCaption(
                        MultiLang.ml.ml_string(171, "İş akışı dosyasını seçin."));

                    fileOpenDialog.SetDefExt("NWFX");
                    var fileName = "";
                    var iResult = 0;
                    // The path changes only when a file was chosen, so cancelling keeps the
                    // previous one. Nothing happens if the utilities or the dialog are
                    // unavailable.
                    if (fileOpenDialog.OpenFile(ref fileName, ref iResult))
                    {
                        btnBeforeCheckIn.Text = fileName;
                    }
                }
            }
        }

        private void btnAfterCheckOut_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            var sylarelUtils = SylarelApplication.Current.GetInterfaceByName<ISylarelUtils>();
            if (sylarelUtils != null)
            {
                var fileOpenDialog = sylarelUtils.DialogUtils.NewFileOpen();
                if (fileOpenDialog != null)
                {
                    // Here the whole filter, pattern included, is one localized string, so a
                    // translation has to keep the description|pattern form.
                    fileOpenDialog.SetFilter(MultiLang.ml.ml_string(173, "İş Akışı Dosyaları(*.NWF;*.NWFX)|*.NWF;*.NWFX"));
                    fileOpenDialog.SetCaption(MultiLang.ml.ml_string(170, "İş akışı dosyasım seçin."));
                    fileOpenDialog.SetDefExt("NWFX");
                    var fileName = "";
                    var iResult = 0;
                    // As with the before-check-in picker, cancelling keeps the previous path.
                    if (fileOpenDialog.OpenFile(ref fileName, ref iResult))
                    {
                        btnAfterCheckOut.Text = fileName;
                    }
                }
            }
        }

        private void cmbServerServiceAddress_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button == btnGetProjectsAndTemplates)
            {
                // SelectedItem is used rather than Text. An address that was typed but not picked
                // from the list gives null here, so this button ignores it; only Enter loads
                // projects for typed text.
                var selectedServiceUrl = ((ComboBoxEdit)sender).SelectedItem;
                if (selectedServiceUrl != null && !string.IsNullOrEmpty(selectedServiceUrl.ToString()))
                {
                    FillProjects(selectedServiceUrl.ToString());
                }
            }
            else if (e.Button == btnRefresh)
            {
                // The service list is rebuilt from scratch, which also empties the editor text.
                // Because the selection then falls to -1, the selection handler leaves the current
                // project list as it is.
                RefreshServices(true);
            }
        }
        #endregion

        #region KeyDown

        private void cmbServerServiceAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter loads projects for the typed address even when it is not in the list. Marking
            // it handled keeps the editor from processing the key further.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                if (!string.IsNullOrEmpty(cmbServerServiceAddress.Text))
                {
                    FillProjects(cmbServerServiceAddress.Text);
                }
            }
        }

        #endregion

        #region SelectedIndexChanged

        private void cmbServerServiceAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 means nothing is selected, for example after the list was cleared. Only a
            // real selection resets the projects, which belong to the previous service.
            if (cmbServerServiceAddress.SelectedIndex != -1)
            {
                cmbProjects.Text = "";
                cmbProjects.Properties.Items.Clear();
            }
        }

        /// <summary>
        /// Templates from the previous project are always cleared, even when login is suppressed.
        /// Each user-driven project change prompts a login before templates are fetched by the
        /// project's displayed text.
        /// </summary>
        private void cmbProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbTemplates.Text = "";
            cmbTemplates.Properties.Items.Clear();
            if (_showLoginWindow)
            {
                // The login window opens over the main window. A null result or an empty SessionID
                // counts as a failed or cancelled login, and the template list then stays empty.
                AuthorizationManager.NCAuth.UserDetail userDetail = Login.Authentication.Logining.Login(SylarelApplication.MainWindow);
                if (userDetail != null && !string.IsNullOrEmpty(userDetail.SessionID))
                {
                    var templates = EntClUtils.CvsDataTransfer.GetTemplates(cmbProjects.Text);

                    foreach (Template template in templates)
                    {
                        AddTemplate(template);
                    }
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The transfer's ServiceUrl is set before the login, so it keeps the new address even if
        /// the login fails and no projects are loaded.
        /// </summary>
        private void FillProjects(string serviceUrl)
        {
            cmbProjects.Text = "";
            cmbProjects.Properties.Items.Clear();

            if (!string.IsNullOrEmpty(serviceUrl))
            {
                // The list is cleared before logging in, so a cancelled or failed login leaves it
                // empty rather than showing the previous service's projects.
                EntClUtils.CvsDataTransfer.ServiceUrl = serviceUrl;

                AuthorizationManager.NCAuth.UserDetail userDetail = Login.Authentication.Logining.Login(SylarelApplication.MainWindow);
                if (userDetail != null && !string.IsNullOrEmpty(userDetail.SessionID))
                {
                    var projects = EntClUtils.CvsDataTransfer.GetProjects("");

                    foreach (Project project in projects)
                    {
                        AddProject(project);
                    }
                    // The address is recorded in history only after a successful login, so failed
                    // or cancelled attempts are not remembered.
                    SylarelHistory.Add("EntCl.ServiceUrl", serviceUrl);
                }
            }
        }

        private void RefreshServices(bool showFormMessage)
        {
            cmbServerServiceAddress.Text = "";
            cmbServerServiceAddress.Properties.Items.Clear();

            var services = EntClUtils.GetServiceURLs();

            foreach (string service in services)
            {
                AddService(service);
            }

            // The error is shown only when the caller asks for it and no service was found.
            if (cmbServerServiceAddress.Properties.Items.Count == 0 & showFormMessage)
            {
                FormMessage.Show(MultiLang.ml.ml_string(106, "Coğrafi veri servisi bulunamadı."), CVSMessageIcon.Error);
            }
        }

        /// <summary>
        /// Null, empty and duplicate URLs are ignored.
        /// </summary>
        internal void AddService(string serviceURL)
        {
            if (string.IsNullOrEmpty(serviceURL)) return;
            if (!cmbServerServiceAddress.Properties.Items.Contains(serviceURL))
            {
                cmbServerServiceAddress.Properties.Items.Add(serviceURL);
            }
        }

        internal void SelectService(string serviceURL)
        {
            // IndexOf returns -1 for an unknown URL, which clears the selection.
            cmbServerServiceAddress.SelectedIndex =
                cmbServerServiceAddress.Properties.Items.IndexOf(serviceURL);
        }

        /// <summary>
        /// Null or unnamed projects are skipped. Uniqueness is by name, so a second project with
        /// the same name is dropped.
        /// </summary>
        internal void AddProject(Project project)
        {
            if (project == null || string.IsNullOrEmpty(project.Name)) return;

            // The duplicate check compares each item's string form with the name, the same form
            // SelectCombo uses to find items.
            if (!IsContains(cmbProjects, project.Name))
            {
                // Wrapping the Project together with its name lets the Project property get the
                // object back from Obj, while the list shows the name.
                cmbProjects.Properties.Items.Add(new SylarelListItem(project, project.Name));
            }
        }

        /// <summary>
        /// Items are matched by their string form. The loop does not stop, so the last match wins.
        /// With no match the current selection stays unchanged. Setting SelectedItem raises
        /// SelectedIndexChanged.
        /// </summary>
        internal void SelectCombo(ComboBoxEdit combo, string text)
        {
            foreach (var item in combo.Properties.Items)
            {
                if (item.ToString() == text)
                {
                    combo.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Null or unnamed templates are skipped, and names are kept unique in the same way as
        /// projects.
        /// </summary>
        internal void AddTemplate(Template template)
        {
            if (template == null || string.IsNullOrEmpty(template.Name)) return;

            if (!IsContains(cmbTemplates, template.Name))
            {
                // Templates are wrapped the same way, and the Template property unwraps them.
                cmbTemplates.Properties.Items.Add(new SylarelListItem(template, template.Name));
            }
        }


        /// <summary>
        /// Compares each item's string form with the name. A null combo counts as not containing
        /// it.
        /// </summary>
        private bool IsContains(ComboBoxEdit combo, string text)
        {
            // Items are matched by exact string equality, so names that differ only in case count
            // as different.
            if (combo == null) return false;
            foreach (var item in combo.Properties.Items)
            {
                if (item.ToString() == text) return true;
            }
            return false;
        }

        #region Properties

        public string ServiceUrl
        {
            // This is the editor text, so it may be a typed address that is not in the list.
            get { return cmbServerServiceAddress.Text; }
        }

        public Project Project
        {
            get
            {
                // Anything other than a wrapped item, including nothing selected, falls through to
                // the empty project below.
                if (cmbProjects.SelectedItem is SylarelListItem)
                {
                    // If the wrapped object is not a Project, the as cast returns null, not the
                    // empty project.
                    return (cmbProjects.SelectedItem as SylarelListItem).Obj as Project;
                }
                // Callers get an empty project instead of null when nothing is selected.
                return new Project();
            }
        }

        public Template Template
        {
            get
            {
                if (cmbTemplates.SelectedItem is SylarelListItem)
                {
                    // If the wrapped object is not a Template, the result is likewise null.
                    return (cmbTemplates.SelectedItem as SylarelListItem).Obj as Template;
                }
                // Callers get an empty template instead of null when nothing is selected.
                return new Template();
            }
        }

        public string FileAfterCheckOut
        {
            // This is the editor text: the file picker sets it, Init restores it, and the user can
            // edit it.
            get { return btnAfterCheckOut.Text; }
        }

        public string FileBeforeCheckIn
        {
            get { return btnBeforeCheckIn.Text; }
        }

        #endregion

        #region Designer

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cmbServerServiceAddress;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit cmbTemplates;
        private DevExpress.XtraEditors.ComboBoxEdit cmbProjects;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.ButtonEdit btnBeforeCheckIn;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.ButtonEdit btnAfterCheckOut;

        /// <summary>
        /// The child controls are disposed by the base class through the Controls collection; only
        /// the components container is handled here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, captions and sizes come from the resource file through ApplyResources, and the
        /// dropdown buttons' kind is read from it as well. The BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout pairs bracket the setup so the controls are laid out once at
        /// the end. The extra service buttons from Init are added after the dropdown button created
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(UcGlobalSettings));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cmbServerServiceAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.cmbTemplates = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbProjects = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.btnBeforeCheckIn = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.btnAfterCheckOut = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            ((ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((ISupportInitialize)(this.cmbServerServiceAddress.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((ISupportInitialize)(this.cmbTemplates.Properties)).BeginInit();
            ((ISupportInitialize)(this.cmbProjects.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((ISupportInitialize)(this.btnBeforeCheckIn.Properties)).BeginInit();
            ((ISupportInitialize)(this.btnAfterCheckOut.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.cmbServerServiceAddress);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.LookAndFeel.SkinName = "Seven Classic";
            this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl1.Name = "groupControl1";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // cmbServerServiceAddress
            // 
            resources.ApplyResources(this.cmbServerServiceAddress, "cmbServerServiceAddress");
            this.cmbServerServiceAddress.Name = "cmbServerServiceAddress";
            this.cmbServerServiceAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbServerServiceAddress.Properties.Buttons"))))});
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.labelControl2);
            this.groupControl2.Controls.Add(this.labelControl3);
            this.groupControl2.Controls.Add(this.cmbTemplates);
            this.groupControl2.Controls.Add(this.cmbProjects);
            resources.ApplyResources(this.groupControl2, "groupControl2");
            this.groupControl2.LookAndFeel.SkinName = "Seven Classic";
            this.groupControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl2.Name = "groupControl2";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // cmbTemplates
            // 
            resources.ApplyResources(this.cmbTemplates, "cmbTemplates");
            this.cmbTemplates.Name = "cmbTemplates";
            this.cmbTemplates.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbTemplates.Properties.Buttons"))))});
            this.cmbTemplates.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // cmbProjects
            // 
            resources.ApplyResources(this.cmbProjects, "cmbProjects");
            this.cmbProjects.Name = "cmbProjects";
            this.cmbProjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbProjects.Properties.Buttons"))))});
            this.cmbProjects.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // groupControl3
            // 
            this.groupControl3.Controls.Add(this.btnBeforeCheckIn);
            this.groupControl3.Controls.Add(this.labelControl6);
            this.groupControl3.Controls.Add(this.btnAfterCheckOut);
            this.groupControl3.Controls.Add(this.labelControl5);
            resources.ApplyResources(this.groupControl3, "groupControl3");
            this.groupControl3.LookAndFeel.SkinName = "Seven Classic";
            this.groupControl3.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl3.Name = "groupControl3";
            // 
            // btnBeforeCheckIn
            // 
            resources.ApplyResources(this.btnBeforeCheckIn, "btnBeforeCheckIn");
            this.btnBeforeCheckIn.Name = "btnBeforeCheckIn";
            this.btnBeforeCheckIn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // btnAfterCheckOut
            // 
            resources.ApplyResources(this.btnAfterCheckOut, "btnAfterCheckOut");
            this.btnAfterCheckOut.Name = "btnAfterCheckOut";
            this.btnAfterCheckOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // UcGlobalSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupControl3);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.groupControl1);
            this.Name = "UcGlobalSettings";
            ((ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.cmbServerServiceAddress.Properties)).EndInit();
            ((ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((ISupportInitialize)(this.cmbTemplates.Properties)).EndInit();
            ((ISupportInitialize)(this.cmbProjects.Properties)).EndInit();
            ((ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            ((ISupportInitialize)(this.btnBeforeCheckIn.Properties)).EndInit();
            ((ISupportInitialize)(this.btnAfterCheckOut.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
