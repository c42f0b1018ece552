/*
 * Lists versions from a chosen data service and acts on a selected one. The constructor wires the
 * handlers and fills the address combo from EntClUtils.GetServiceURLs. Searching requires a
 * logged-in user and an address; it sets that address on the form's own SylarelDataTransfer, and
 * FillReplicaInfos rebuilds seven columns. Menu actions read project, template and version from
 * sub-items 0, 1 and 2 of the selected row and call the same transfer object. Sub-item 6 holds the
 * approval text, which both the menu label and the confirm toggle compare against STR_ONAYLI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;

using AuthorizationManager;
using AuthorizationManager.NCAuth;
using Sylarel.Interop;
using Sylarel.Windows.Forms;
using static Sylarel.Windows.Forms.FormFooterPanel;
using Sylarel.Topology.Geometries;

using Login.Authentication;

using NETUtils.GUI;
using NETUtils.GUI.Utils.MessageBoxEx;

using ZenbeRex.DataTransfer;

using Sylarel.Modules.Properties;
using Sylarel.Modules.src.Utils;

namespace Sylarel.Modules.src.VersionControl
{
    public partial class FrmVersionControl : SylarelForm
    {
        /// <summary>
        /// Approval state is kept in the list only as these display texts, so reading and writing
        /// it must use these same instance values.
        /// </summary>
        readonly string STR_ONAYLA = MultiLang.ml.ml_string(142, "Onayla");
        readonly string STR_ONAYI_KALDIR = MultiLang.ml.ml_string(143, "Onayı Kaldır");
        readonly string STR_ONAYLI = MultiLang.ml.ml_string(144, "Onaylı");
        readonly string STR_ONAYLI_DEGIL = MultiLang.ml.ml_string(145, "Onaylı değil");

        /// <summary>
        /// This is a separate instance from EntClUtils.CvsDataTransfer. Its ServiceUrl is set on
        /// each search, so the delete, reject and confirm actions go to the last address searched.
        /// </summary>
        private SylarelDataTransfer _dataTransfer;        
        /// <summary>
        /// -1 means no column has been sorted yet, so the first click on any column starts
        /// ascending.
        /// </summary>
        private int _sortColumn = -1;

        public FrmVersionControl()
        {
            InitializeComponent();
                        
            Footer.Visible = true;

            BannerLogo = Resources.Logo;
            PrimaryText = MultiLang.ml.ml_string(127, "Sürüm İzleme");
            SecondaryText = MultiLang.ml.ml_string(135, "Sürümlerle ilgili işlemleri yapın.");
            StoreSettings = true;

            Footer.Buttons = FooterButtons.Close;
            Footer[ButtonType.Close].Click       += FrmVersionControl_Click;
            btnConfirm.Click                     += btnConfirm_Click;
            btnRejectChanges.Click               += btnRejectChanges_Click;
            btnDelete.Click                      += btnDelete_Click;
            btnDeleteAll.Click                   += btnDeleteAll_Click;
            btnSearch.Click                      += btnSearch_Click;
            contextMenuReplicas.Opening          += contextMenuReplicas_Opening;

            cmbServerServiceAddress.ButtonClick  += cmbServerServiceAddress_ButtonClick;
            // The refresh button is created here rather than in the designer.
            // cmbServerServiceAddress_ButtonClick recognizes it by reference.
            btnRefresh = new EditorButton
            {
                ToolTip = MultiLang.ml.ml_string(45, "Servisleri Güncelle"),
                Image = Resources.database_refresh_16x16,
                Kind = ButtonPredefines.Glyph
            };
            cmbServerServiceAddress.Properties.Buttons.Add(btnRefresh);
            // Addresses are loaded silently at startup; only a manual refresh reports an empty
            // result.
            RefreshServices(false);
            
            _dataTransfer = new SylarelDataTransfer();
            
            lvReplicas.View = View.Details;
            lvReplicas.FullRowSelect = true;
            lvReplicas.MultiSelect = false;
            lvReplicas.ColumnClick += lvReplicas_ColumnClick;
        }

        private void lvReplicas_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Example: clicking column 2 after column 0 sorts ascending. Clicking column 2 again
            // switches to descending, and a third click returns to ascending.
            if (e.Column != _sortColumn)
            {
                // Set the sort column to the new column.
                _sortColumn = e.Column;
                // Set the sort order to ascending by default.
                lvReplicas.Sorting = SortOrder.Ascending;
            }
            else
            {
                // Determine what the last sort order was and change it.
                if (lvReplicas.Sorting == SortOrder.Ascending)
                    lvReplicas.Sorting = SortOrder.Descending;
                else
                    lvReplicas.Sorting = SortOrder.Ascending;
            }
                        
            lvReplicas.Sort();

            // The date column is found by its key, which FillReplicaInfos sets to the same
            // localized header text, rather than by a fixed index.
            int columnTarih = lvReplicas.Columns[MultiLang.ml.ml_string(72, "Tarih")].Index;
            if (e.Column == columnTarih)
            {
                // The date column compares parsed dates; every other column compares its text.
                lvReplicas.ListViewItemSorter = new ListViewItemDateTimeComparer(e.Column, lvReplicas.Sorting);
            }
            else
            {
                lvReplicas.ListViewItemSorter = new ListViewItemStringComparer(e.Column, lvReplicas.Sorting);
            }
        }

        private void cmbServerServiceAddress_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Other buttons on the combo do nothing here; only the refresh glyph reloads the
            // addresses.
            if (e.Button == btnRefresh)
            {
                RefreshServices(true);
            }
        }

        private void RefreshServices(bool showFormMessage)
        {
            // The typed or selected text is cleared as well, so an address that is no longer
            // listed is not kept.
            cmbServerServiceAddress.Text = "";
            cmbServerServiceAddress.Properties.Items.Clear();

            foreach (string serviceAddress in EntClUtils.GetServiceURLs())
            {
                AddService(serviceAddress);
            }
            // With bool operands, & evaluates both sides but gives the same result as &&.
            if (cmbServerServiceAddress.Properties.Items.Count == 0 & showFormMessage)
            {
                FormMessage.Show(MultiLang.ml.ml_string(106, "Coğrafi veri servisi bulunamadı."), CVSMessageIcon.Error);
            }
        }

        internal void AddService(string serviceURL)
        {
            // Null or empty addresses are ignored, and exact duplicates are kept out of the combo.
            if (string.IsNullOrEmpty(serviceURL))
            {
                return;
            }

            if (!cmbServerServiceAddress.Properties.Items.Contains(serviceURL))
            {
                cmbServerServiceAddress.Properties.Items.Add(serviceURL);
            }
        }
        
        private void contextMenuReplicas_Opening(object sender, CancelEventArgs e)
        {
            if (lvReplicas.SelectedItems.Count > 0)
            {
                // Sub-item 6 exists only on rows built by FillReplicaInfos. With no selection, the
                // label keeps whatever text it was last given.
                if (lvReplicas.SelectedItems[0].SubItems[6].Text == STR_ONAYLI)
                {
                    btnConfirm.Text = STR_ONAYI_KALDIR;
                }
                else
                {
                    btnConfirm.Text = STR_ONAYLA;
                }
            }
        }
        
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (lvReplicas.Items.Count == 0)
            {
                return;
            }

            DialogResult dr = MessageBoxNET.Show(SylarelApplication.MainWindow,
                MultiLang.ml.ml_string(136, "Onay"),
                MultiLang.ml.ml_string(188, "Tüm sürümler silinecek.") + MultiLang.ml.ml_string(187, "Onaylıyor musunuz?"),
                MessageBoxButtons.YesNo,
                MessageBoxExIcon.Question);

            if (dr == DialogResult.Yes)
            {
                // Rows are collected during the loop and removed afterwards, so the collection
                // being iterated is not changed inside it.
                List<ListViewItem> tobeRemovedItems = new List<ListViewItem>();
                try
                {
                    foreach (ListViewItem item in lvReplicas.Items)
                    {
                        string projName = item.SubItems[0].Text;
                        string version  = item.SubItems[2].Text;

                        // A false result leaves the row in the list, and the loop moves on to the
                        // next row.
                        if (_dataTransfer.DeleteVersion(projName, version))
                        {
                            tobeRemovedItems.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the loop at the failing row. The finally block still
                    // removes the rows already deleted, so the list matches what the service
                    // removed.
                    FormMessage.Show(ex.Message, CVSMessageIcon.Error);
                }
                finally
                {
                    foreach (var item in tobeRemovedItems)
                    {
                        lvReplicas.Items.Remove(item);
                    }
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lvReplicas.SelectedItems.Count == 0)
            {
                return;
            }

            DialogResult dr = MessageBoxNET.Show(SylarelApplication.MainWindow,
                MultiLang.ml.ml_string(136, "Onay"),
                MultiLang.ml.ml_string(137, "Sürüm silinecek.") + MultiLang.ml.ml_string(187, "Onaylıyor musunuz?"),
                MessageBoxButtons.YesNo,
                MessageBoxExIcon.Question);

            if (dr == DialogResult.Yes)
            {
                try
                {
                    // Example: a row ("P1", "T1", "3", ...) leads to DeleteVersion("P1", "3"); the
                    // template name is not sent.
                    string projName = lvReplicas.SelectedItems[0].SubItems[0].Text;
                    string version = lvReplicas.SelectedItems[0].SubItems[2].Text;

                    if (_dataTransfer.DeleteVersion(projName, version))
                    {
                        // The row is removed only when the service reports success.
                        lvReplicas.Items.Remove(lvReplicas.SelectedItems[0]);
                    }
                }
                catch (Exception ex)
                {
                    FormMessage.Show(ex.Message, CVSMessageIcon.Error);
                }
            }
        }

        private void btnRejectChanges_Click(object sender, EventArgs e)
        {
            if (lvReplicas.SelectedItems.Count == 0)
            {
                return;
            }

            DialogResult dr = MessageBoxNET.Show(SylarelApplication.MainWindow,
                MultiLang.ml.ml_string(136, "Onay"),
                MultiLang.ml.ml_string(189, "Sürüm geri alınacak.") + MultiLang.ml.ml_string(187, "Onaylıyor musunuz?"),
                MessageBoxButtons.YesNo,
                MessageBoxExIcon.Question);

            if (dr == DialogResult.Yes)
            {
                try
                {
                    string projName = lvReplicas.SelectedItems[0].SubItems[0].Text;
                    string tempName = lvReplicas.SelectedItems[0].SubItems[1].Text;
                    string version = lvReplicas.SelectedItems[0].SubItems[2].Text;

                    // The list is not changed after a reject; only a message is shown on success.
                    if (_dataTransfer.RejectChanges(projName, tempName, version))
                    {
                        FormMessage.Show(MultiLang.ml.ml_string(140, "İşlem başarılı şekilde gerçekleşti."), CVSMessageIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    FormMessage.Show(ex.Message, CVSMessageIcon.Error);
                }
            }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (lvReplicas.SelectedItems.Count == 0)
            {
                return;
            }
                        
            if (lvReplicas.SelectedItems.Count > 0)
            {
                try
                {
                    string projName = lvReplicas.SelectedItems[0].SubItems[0].Text;
                    string tempName = lvReplicas.SelectedItems[0].SubItems[1].Text;
                    string version = lvReplicas.SelectedItems[0].SubItems[2].Text;
                    // An approved version has its approval removed, as the menu offers.
                    bool confirm = lvReplicas.SelectedItems[0].SubItems[6].Text != STR_ONAYLI;

                    // confirm is true to approve and false to remove the approval.
                    if (_dataTransfer.ConfirmVersion(projName, tempName, version, confirm))
                    {
                        // The cell is updated locally instead of re-querying, with the texts the
                        // context menu recognizes.
                        lvReplicas.SelectedItems[0].SubItems[6].Text = confirm ? STR_ONAYLI : STR_ONAYLI_DEGIL;
                        FormMessage.Show(MultiLang.ml.ml_string(140, "İşlem başarılı şekilde gerçekleşti."), CVSMessageIcon.Information);
                    }                    
                }
                catch (Exception ex)
                {
                    FormMessage.Show(ex.Message, CVSMessageIcon.Error);
                }
            }
        }

        private void FrmVersionControl_Click(object sender, EventArgs e)
        {
            // This handles the footer's Close button.
            Close();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // The button stays disabled while login and the query run, so a second search
                // cannot start. The finally block re-enables it on the early returns too.
                btnSearch.Enabled = false;

                // Login is requested on every search. A null user or an empty SessionID stops the
                // search before the service is contacted.
                UserDetail user = Logining.Login(SylarelApplication.MainWindow);

                if ((user == null) || (string.IsNullOrEmpty(user.SessionID)))
                {
                    FormMessage.Show(MultiLang.ml.ml_string(148, "Sorgulama yapabilmek için lütfen giriş yapın."), CVSMessageIcon.Information);
                    return;
                }

                if (string.IsNullOrEmpty(cmbServerServiceAddress.Text))
                {
                    FormMessage.Show(MultiLang.ml.ml_string(197, "Sorgulama yapacağınız servis adresini giriniz."), CVSMessageIcon.Information);
                    return;
                }

                // The address is taken from the combo text, which may be typed in rather than
                // picked from the list.
                _dataTransfer.ServiceUrl = cmbServerServiceAddress.Text;
                FillReplicaInfos();
            }
            catch (Exception ex)
            {
                FormMessage.Show(ex.Message, CVSMessageIcon.Error);
            }
            finally
            {
                btnSearch.Enabled = true;
            }
        }

        public void FillReplicaInfos()
        {
            // The previous comparer is dropped before the rows and columns are rebuilt.
            // _sortColumn keeps its value, so the next click on that same column toggles the
            // current order instead of restarting at ascending.
            lvReplicas.ListViewItemSorter = null;
            lvReplicas.Items.Clear();
            lvReplicas.Columns.Clear();

            // Each column's key equals its header text. This order fixes the sub-item indexes 0 to
            // 6 that the menu handlers and lvReplicas_ColumnClick depend on.
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(40, "Proje"), MultiLang.ml.ml_string(40, "Proje"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(41, "Şablon"), MultiLang.ml.ml_string(41, "Şablon"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(70, "Sürüm"), MultiLang.ml.ml_string(70, "Sürüm"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(71, "Kullanıcı"), MultiLang.ml.ml_string(71, "Kullanıcı"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(72, "Tarih"), MultiLang.ml.ml_string(72, "Tarih"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(73, "Açıklama"), MultiLang.ml.ml_string(73, "Açıklama"));
            lvReplicas.Columns.Add(MultiLang.ml.ml_string(141, "Onay Durumu"), MultiLang.ml.ml_string(141, "Onay Durumu"));

            // The service query narrows by project and template text; the third argument is passed
            // as null.
            ReplicaInfo[] replicaInfos = _dataTransfer.GetReplicaCheckOuts(txtProjectName.Text, 
                txtTemplateName.Text, null);

            if (replicaInfos != null)
            {
                // Results are filtered again locally with case-sensitive substring matching. An
                // empty box matches everything, because Contains("") is true. Example: a version
                // filter of "2" keeps "2", "12" and "2.1".
                replicaInfos = replicaInfos.Where(r => r.ProjectName.Contains(txtProjectName.Text) &&
                                                 r.TemplateName.Contains(txtTemplateName.Text) &&
                                                 r.UserName.Contains(txtUserName.Text) &&
                                                 r.Version.Contains(txtVersion.Text)).ToArray();

                foreach (ReplicaInfo info in replicaInfos)
                {
                    ListViewItem item = lvReplicas.Items.Add(info.ProjectName);
                    item.SubItems.Add(info.TemplateName);
                    item.SubItems.Add(info.Version);
                    item.SubItems.Add(info.UserName);
                    // The date is shown exactly as the service returned it;
                    // ListViewItemDateTimeComparer parses it when sorting.
                    item.SubItems.Add(info.Date);
                    item.SubItems.Add(info.Description);
                    item.SubItems.Add(info.Confirmed ? STR_ONAYLI: STR_ONAYLI_DEGIL);
                }
            }

            // Columns are sized to their content first, and then any column narrower than 100
            // pixels is widened. Example: a 60-pixel column becomes 100, while a 140-pixel column
            // stays at 140.
            lvReplicas.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            foreach (ColumnHeader column in lvReplicas.Columns)
            {
                if (column.Width < 100)
                {
                    column.Width = 100;
                }
            }
        }
    }

    /// <summary>
    /// Orders rows by the text of one sub-item using String.Compare. Descending order negates the
    /// result, so a -1 for ("A", "B") becomes 1.
    /// </summary>
    internal class ListViewItemStringComparer : IComparer
    {
        private int col;
        private SortOrder order;
        /// <summary>
        /// The parameterless constructor sorts the first column ascending.
        /// </summary>
        public ListViewItemStringComparer()
        {
            col = 0;
            order = SortOrder.Ascending;
        }
        public ListViewItemStringComparer(int column, SortOrder order)
        {
            col = column;
            this.order = order;
        }
        public int Compare(object x, object y)
        {
            int returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text,
                                    ((ListViewItem)y).SubItems[col].Text);
            // Determine whether the sort order is descending.
            if (order == SortOrder.Descending)
                // Invert the value returned by String.Compare.
                returnVal *= -1;
            return returnVal;
        }
    }

    /// <summary>
    /// Orders rows by parsing one sub-item as a date. Descending order negates the result, just as
    /// in the string comparer.
    /// </summary>
    internal class ListViewItemDateTimeComparer : IComparer
    {
        private int col;
        private SortOrder order;
        public ListViewItemDateTimeComparer()
        {
            col = 0;
            order = SortOrder.Ascending;
        }
        public ListViewItemDateTimeComparer(int column, SortOrder order)
        {
            col = column;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            int returnVal;
            // DateTime.Parse uses the current culture. If either text fails to parse, that pair is
            // compared as plain strings instead, so rows with unparsable dates still get an order.
            try
            {
                DateTime dt1 = DateTime.Parse(((ListViewItem)x).SubItems[col].Text);
                DateTime dt2 = DateTime.Parse(((ListViewItem)y).SubItems[col].Text);
                returnVal = DateTime.Compare(dt1, dt2);
            }
            catch
            {
                returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text,
                                            ((ListViewItem)y).SubItems[col].Text);
            }

            // Determine whether the sort order is descending.
            if (order == SortOrder.Descending)
                // Invert the comparison result.
                returnVal *= -1;
            return returnVal;
        }
    }
}
