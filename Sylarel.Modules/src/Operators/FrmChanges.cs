/*
 * Shows a pending set of data changes, and any conflicting versions, as a tree. Selecting a record
 * lists its old and new field values and lets the user highlight its old or new geometry in the
 * host application. The dialog returns OK only after the user confirms. The constructor stores the
 * ChangeInfo, and ShowChanges builds the tree from its ChangesXML and ConflictsXML. Conflict
 * versions arrive as compressed Base64 XML and are decoded while the tree is built. They are
 * merged with the local records (through FindRecord and GetPrimary) and turned into tree nodes
 * only on first expansion, using "#Version" and "#Records" placeholder children. Each record tree
 * node keeps its XmlNode in Tag, which the selection and drawing handlers read back.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Sylarel.IO;
using Sylarel.Interop;
using Sylarel.Windows.Forms;
using ZenbeRex.DataTransfer;
using Sylarel.Interop.NcApi;
using Sylarel.Topology.IO.GML2;
using Sylarel.Topology.Geometries;
using Sylarel.Interop.NMath;
using Sylarel.Interop.NcApiX;
using DevExpress.XtraEditors;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// Değişikliklerin boyutlarına görsel olarak karşılaştırıldığı ve 
    /// değişikliklerin yapıldığını teyit etmek için kullanılan dialog.
    /// </summary>
    internal partial class FrmChanges : SylarelForm
    {
        /// <summary>
        /// The change set being reviewed; ShowChanges, FindRecord and OK_Click read its XML and its
        /// HasChange and HasConflict flags.
        /// </summary>
        ChangeInfo _changeInfo;
        /// <summary>
        /// Created only when the host application is available; otherwise it stays null and the
        /// button panel is hidden, so the drawing buttons that use it can't be clicked.
        /// </summary>
        ISylarelObjectHighlight _objHighlight;

        public FrmChanges(ChangeInfo changeInfo)
        {
            Application.EnableVisualStyles();
            InitializeComponent();

            // These banner texts override the ones assigned in InitializeComponent.
            PrimaryText = MultiLang.ml.ml_string(198, "Değişiklik Raporu");
            SecondaryText = MultiLang.ml.ml_string(204, "Değişikleri izlemek için bu ekranı kullanın.");
            // OK is handled in code so that conflicts can be confirmed first; Cancel closes
            // through its DialogResult and is also bound to Escape via CancelButton.
            Footer[FormFooterPanel.ButtonType.OK].Click += new EventHandler(OK_Click);
            Footer[FormFooterPanel.ButtonType.Cancel].DialogResult = DialogResult.Cancel;
            CancelButton = Footer[FormFooterPanel.ButtonType.Cancel];
            StoreSettings = true;

            this.cntChangesList.MultiSelect = false;
            this.cntChangesList.FullRowSelect = true;
            
            // BeforeExpand fills conflict branches on demand; AfterSelect fills the property list
            // for the selected node.
            this.cntChangesTree.AfterSelect += new TreeViewEventHandler(ChangesTree_AfterSelect);
            this.cntChangesTree.BeforeExpand+=new TreeViewCancelEventHandler(ChangesTree_BeforeExpand);

            // Both buttons stay disabled until a node at least two levels deep is selected.
            this.btnShowCurrent.Enabled = false;
            this.btnShowOld.Enabled = false;
            this.btnShowCurrent.Click += new EventHandler(DrawGeometryCurrent_Click);
            this.btnShowOld.Click += new EventHandler(DrawGeometryOriginal_Click);

            this.btnShowOld.Text = MultiLang.ml.ml_string(3, "Eski Değeri");
            this.btnShowCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");

            this.clmnHeaderProperty.Text = MultiLang.ml.ml_string(2, "Özellik");
            this.clmnHeaderOriginal.Text = MultiLang.ml.ml_string(3, "Eski Değeri");
            this.clmnHeaderCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");

            this.BannerLogo = Properties.Resources.Logo;

            // Must be set before ShowChanges below, which reads it.
            _changeInfo = changeInfo;

            if (SylarelApplication.IsAvailable == true)
            {
                _objHighlight = SylarelApplication.Current.HighlightFactory.New(SylarelApplication.Current.HighlightFactory.ActiveWindowHandle);
            }
            else
            {
                this.pnlOperations.Visible = false;
            }
            // Builds the tree last, once the image list, handlers and _changeInfo are in place; it
            // may disable the OK button if a record carries a FailRule.
            ShowChanges();
        }

        /// <summary>
        /// Tamam butonuna basılınca yapılacaklar.
        /// </summary>
        void OK_Click(object sender, EventArgs e)
        {
            // With conflicts the user chooses: Yes closes with OK, No closes with Cancel, and
            // Cancel or closing the message box sets DialogResult to None so the form stays open.
            if (_changeInfo.HasConflict == true)
            {
                switch (MessageBox.Show(MultiLang.ml.ml_string(49, "Çakışan sürüm(lere) ait işlemler geri alınacaktır.") +
                    MultiLang.ml.ml_string(50, "İşleme devam etmek istediğinizden emin misiniz?"), MultiLang.ml.ml_string(51, "İşlemi Onayla"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                {
                    case DialogResult.Yes:
                        {
                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                        break;

                    case DialogResult.No:
                        {
                            this.DialogResult = DialogResult.Cancel;
                            this.Close();
                        }
                        break;

                    default:
                        {
                            this.DialogResult = DialogResult.None;
                        }
                        break;
                }
                // Every conflict case ends here, so the plain confirmation below runs only when
                // there is no conflict.
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Değişiklik ağacındaki dallara tıklandığını doldurmak için metot.
        /// </summary>
        void ChangesTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Each unfilled branch has exactly one placeholder child whose text says which kind of
            // branch it is; clearing it means the fill runs only on the first expansion.
            if (e.Node.FirstNode.Text.Equals("#Version"))
            {
                e.Node.Nodes.Clear();
                XmlNode recordNode;
                // Each record of the conflict version is matched against the local changes by
                // table name and primary key value.
                foreach (XmlNode tableNode in ((XmlDocument)e.Node.Tag).DocumentElement.ChildNodes)
                {
                    foreach (XmlNode versionRecordNode in tableNode.ChildNodes)
                    {
                        // FindRecord returns the local change row with the same table and key, or
                        // null when that record wasn't changed locally; unmatched records keep
                        // their version content.
                        recordNode = FindRecord(versionRecordNode);

                        if (recordNode != null)
                        {
                            // The version record's Original content is saved before the record is
                            // overwritten with the local row, then put back as a fresh Original
                            // element. Example: a version record with Original NAME A, matched to
                            // a local row with NAME B, ends up holding NAME B with Original NAME
                            // A.
                            String original = versionRecordNode["Original"] == null ? null : versionRecordNode["Original"].InnerXml;
                            versionRecordNode.InnerXml = recordNode.InnerXml;
                            if (original != null)
                            {
                                versionRecordNode.RemoveChild(versionRecordNode["Original"]);
                                versionRecordNode.AppendChild(versionRecordNode.OwnerDocument.CreateElement("Original"));
                                versionRecordNode["Original"].InnerXml = original;
                            }
                            // The local row state goes on the Original element; the record's own
                            // attributes, including its RowState, are left as they were because
                            // setting InnerXml does not touch them.
                            if (recordNode.Attributes["RowState"] != null)
                            {
                                versionRecordNode["Original"].Attributes.Append(versionRecordNode.OwnerDocument.CreateAttribute("RowState"));
                                versionRecordNode["Original"].Attributes["RowState"].Value = recordNode.Attributes["RowState"].Value;
                            }
                        }
                    }
                }

                // Only tables that contain records get a branch, labelled with name and count,
                // e.g. "PARCEL (3)", plus their own "#Records" placeholder.
                foreach (XmlNode childNode in ((XmlDocument)e.Node.Tag).DocumentElement.ChildNodes)
                {
                    if (childNode.ChildNodes.Count > 0)
                    {
                        TreeNode childTreeNode = e.Node.Nodes.Add(String.Format("{0} ({1})", childNode.Attributes["Name"].Value, childNode.ChildNodes.Count));
                        childTreeNode.Tag = childNode;
                        childTreeNode.Nodes.Add("#Records");
                    }
                }
            }
            else if (e.Node.FirstNode.Text.Equals("#Records"))
            {
                e.Node.Nodes.Clear();
                foreach (XmlNode childNode in ((XmlNode)e.Node.Tag).ChildNodes)
                {
                    // The RowState value doubles as the image key, matching the Added, Deleted and
                    // Modified images in cntImages.
                    TreeNode childTreeNode = e.Node.Nodes.Add("", GetName(childNode), childNode.Attributes["RowState"].Value, childNode.Attributes["RowState"].Value);
                    childTreeNode.Tag = childNode;
                }
            }
        }

        /// <summary>
        /// Değişiklik ağacındaki dallara tıklandığını anlayan metot.
        /// </summary>
        void ChangesTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The list and buttons are reset on every selection so nothing carries over from the
            // previous node.
            cntChangesList.Items.Clear();

            btnShowCurrent.Enabled = false;
            btnShowOld.Enabled = false;
            // Drawing is enabled only for nodes with a grandparent: records under the changes
            // root, and tables or records inside a conflict version.
            if (e.Node.Parent !=null && e.Node.Parent.Parent != null)
            {
                btnShowCurrent.Enabled = true;
                btnShowOld.Enabled = true;

                //! Nodes Data ise Butonlar Eski veri ve Gönderilen Veri gözükecek.
                if (e.Node.Parent.Parent.ImageKey.Equals("Data"))
                {
                    this.btnShowOld.Text = MultiLang.ml.ml_string(3, "Eski Değeri");
                    this.btnShowCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");
                    this.clmnHeaderOriginal.Text = MultiLang.ml.ml_string(3, "Eski Değeri");
                    this.clmnHeaderCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");
                }
                else //! Nodes Conflict ise Butonlar Güncel veri ve Gönderilen Veri gözükecek.
                {
                    this.btnShowOld.Text = MultiLang.ml.ml_string(207, "Güncel Değer");
                    this.btnShowCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");
                    this.clmnHeaderOriginal.Text = MultiLang.ml.ml_string(207, "Güncel Değer");
                    this.clmnHeaderCurrent.Text = MultiLang.ml.ml_string(4, "Gönderilen Değer");
                }
            }

            // Nodes without an XmlNode in Tag, such as the two roots, leave the list empty.
            XmlNode recordNode = e.Node.Tag as XmlNode;
            if (recordNode != null)
            {
                XmlNode originalNode = recordNode["Original"];
                // Each child element except Original becomes a row: the property name, the
                // Original value (empty when there is no Original) and the current value.
                foreach (XmlNode node in recordNode.ChildNodes)
                {
                    if (node != originalNode)
                    {
                        String currentValue = node.InnerText;
                        String originalValue = originalNode != null ? originalNode[node.Name].InnerText : "";

                        ListViewItem item = cntChangesList.Items.Add(node.Name);
                        // For a deleted row the two value columns swap, so the record's own values
                        // appear under the old-value column.
                        if (recordNode.Attributes != null && recordNode.Attributes["RowState"] != null
                            && (DataRowState)Enum.Parse(typeof(DataRowState), recordNode.Attributes["RowState"].Value) == DataRowState.Deleted)
                        {
                            item.SubItems.Add(currentValue);
                            item.SubItems.Add(originalValue);
                        }
                        else
                        {
                            item.SubItems.Add(originalValue);
                            item.SubItems.Add(currentValue);
                        }
                        // A row turns red only when an Original exists and its text differs; the
                        // comparison is ordinal, so "1.0" and "1" count as different.
                        if (originalNode != null && currentValue.Equals(originalValue) == false)
                        {
                            item.ForeColor = Color.Red;
                        }
                    }
                }

                // alan hesaplanıyor....
                Geometry oldGeometry = null;
                Geometry currentGeometry = null;
                // The geometry element is matched by its prefixed name gml:Geometry; when it is
                // missing the geometry stays null and its measurement cells stay empty.
                if (originalNode != null && originalNode["gml:Geometry"] != null)
                {
                    oldGeometry = GMLReader.Read(originalNode["gml:Geometry"].InnerXml);
                }
                if (recordNode != null && recordNode["gml:Geometry"] != null)
                {
                    currentGeometry = GMLReader.Read(recordNode["gml:Geometry"].InnerXml);
                }
                // The same deleted-row test drives the column swap for the area, length or
                // perimeter, and point-count rows below.
                bool isDeleted = recordNode != null && recordNode.Attributes != null && recordNode.Attributes["RowState"] != null
                && (DataRowState)Enum.Parse(typeof(DataRowState), recordNode.Attributes["RowState"].Value) == DataRowState.Deleted;
                //! Alan.
                ListViewItem areaItem = cntChangesList.Items.Add(MultiLang.ml.ml_string(90, "Alan"));
                if (isDeleted)
                {
                    areaItem.SubItems.Add(currentGeometry != null ? currentGeometry.Area.ToString() : "");
                    areaItem.SubItems.Add(oldGeometry != null ? oldGeometry.Area.ToString() : "");
                }
                else
                {
                    areaItem.SubItems.Add(oldGeometry != null ? oldGeometry.Area.ToString() : "");
                    areaItem.SubItems.Add(currentGeometry != null ? currentGeometry.Area.ToString() : "");
                }
                //! Uzunluk-Çevre.
                ListViewItem lengthItem = cntChangesList.Items.Add(MultiLang.ml.ml_string(191, "Uzunluk") + "/" + MultiLang.ml.ml_string(192, "Çevre"));
                if (isDeleted)
                {
                    lengthItem.SubItems.Add(currentGeometry != null ? currentGeometry.Length.ToString() : "");
                    lengthItem.SubItems.Add(oldGeometry != null ? oldGeometry.Length.ToString() : "");
                }
                else
                {
                    lengthItem.SubItems.Add(oldGeometry != null ? oldGeometry.Length.ToString() : "");
                    lengthItem.SubItems.Add(currentGeometry != null ? currentGeometry.Length.ToString() : "");
                }
                //! Nokta Sayısı.
                ListViewItem countPointItem = cntChangesList.Items.Add(MultiLang.ml.ml_string(193, "Nokta Sayısı"));
                if (isDeleted)
                {
                    countPointItem.SubItems.Add(currentGeometry != null ? currentGeometry.NumPoints.ToString() : "");
                    countPointItem.SubItems.Add(oldGeometry != null ? oldGeometry.NumPoints.ToString() : "");
                }
                else
                {
                    countPointItem.SubItems.Add(oldGeometry != null ? oldGeometry.NumPoints.ToString() : "");
                    countPointItem.SubItems.Add(currentGeometry != null ? currentGeometry.NumPoints.ToString() : "");
                }
            }
        }

        void DrawGeometryOriginal_Click(object sender, EventArgs e)
        {
            if (cntChangesTree.SelectedNode !=null)
            {
                XmlNode recordNode = cntChangesTree.SelectedNode.Tag as XmlNode;

                if (recordNode != null)
                {
                    // Draws the old state: the Original geometry when present. Otherwise a deleted
                    // row's own geometry is drawn, since that is the shape that was removed; an
                    // added row has no earlier shape, so the highlight is cleared instead.
                    if (recordNode["Original"] != null && recordNode["Original"]["gml:Geometry"] != null)
                    {
                        DrawGeometry(recordNode["Original"]["gml:Geometry"].InnerXml, false);
                    }
                    else if (recordNode.Attributes["RowState"] != null && recordNode["gml:Geometry"] != null)
                    {
                        if ((DataRowState)Enum.Parse(typeof(DataRowState),
                            recordNode.Attributes["RowState"].Value) == DataRowState.Deleted)
                        {
                            DrawGeometry(recordNode["gml:Geometry"].InnerXml, false);
                        }
                        else if ((DataRowState)Enum.Parse(typeof(DataRowState),
                            recordNode.Attributes["RowState"].Value) == DataRowState.Added)
                        {
                            DrawGeometry(recordNode["gml:Geometry"].InnerXml, true);
                        }
                    }
                }
            }
        }
        
        void DrawGeometryCurrent_Click(object sender, EventArgs e)
        {
            if (cntChangesTree.SelectedNode != null)
            {
                XmlNode recordNode = cntChangesTree.SelectedNode.Tag as XmlNode;

                if (recordNode != null)
                {
                    // A deleted row has no sent shape, so its current view clears the highlight
                    // instead of drawing.
                    bool reset = false;
                    if (recordNode.Attributes["RowState"] != null
                        && (DataRowState)Enum.Parse(typeof(DataRowState),
                        recordNode.Attributes["RowState"].Value) == DataRowState.Deleted)
                    {
                        reset = true;
                    }
                    if (recordNode["gml:Geometry"] != null)
                    {
                        DrawGeometry(recordNode["gml:Geometry"].InnerXml, reset);
                    }
                }
            }
        }

        private void DrawGeometry(String gml, bool reset)
        {
            // When the reader returns null nothing happens, not even a requested reset.
            Geometry geom = GMLReader.Read(gml);
            if (geom != null)
            {
                SylarelObjectEx netObj = new SylarelObjectEx();
                // Converts the geometry into the host object that HighlightObject takes by
                // reference.
                geom.ToSylarelObject(ref netObj);

                bool is3DView = true;
                if (reset == true)
                {
                    // The converted object is not used when resetting; the existing highlight is
                    // simply cleared.
                    _objHighlight.Reset();
                    return;
                }
                // Highlights the shape and zooms so the highlighted object is included; is3DView
                // is passed by reference.
                _objHighlight.HighlightObject(ref is3DView, ZoomMode.zmIncludeHighlighted, null, ref netObj.O, netObj.P, netObj.BackRef);
            }
        }

        /// <summary>
        /// Değişiklikleri ağaç üzerinde görmek için sunan metot.
        /// </summary>
        void ShowChanges()
        {
            // With no changes the tree stays empty and the conflict branch is not built either.
            if (_changeInfo.HasChange == false)
            {
                return;
            }

            cntChangesTree.Nodes.Clear();

            // Root node for local changes: one node per table (tables with no records included),
            // labelled with name and count, and one node per record beneath it.
            TreeNode dataNode = cntChangesTree.Nodes.Add("", MultiLang.ml.ml_string(57, "Değişiklikler"), "Data", "Data");
            foreach (XmlNode childNode in _changeInfo.ChangesXML.DocumentElement.ChildNodes)
            {
                TreeNode childDataNode = dataNode.Nodes.Add("", String.Format("{0} ({1})", childNode.Attributes["Name"].Value, childNode.ChildNodes.Count), "Data", "Data");

                foreach (XmlNode recordNode in childNode.ChildNodes)
                {
                    string text = GetName(recordNode);
                    string imageKey = recordNode.Attributes["RowState"].Value;
                    // A record that failed a rule gets the rule text appended and the warning
                    // icon, and it disables OK. While any record fails, the change set can't be
                    // confirmed from this dialog, though Cancel still works.
                    if (recordNode.Attributes["FailRule"] != null)
                    {
                        text = string.Format("{0} ({1})", text, recordNode.Attributes["FailRule"].Value);
                        imageKey = "DataWarning";
                        Footer[FormFooterPanel.ButtonType.OK].Enabled = false;
                    }
                    TreeNode recordDataNode = childDataNode.Nodes.Add("", text, imageKey, imageKey);
                    recordDataNode.Tag = recordNode;
                }
            }
            dataNode.Expand();

            if (_changeInfo.HasConflict == true)
            {
                // Each conflict version is decoded now, but its tables and records appear only
                // when ChangesTree_BeforeExpand handles its "#Version" placeholder.
                TreeNode conflictNode = cntChangesTree.Nodes.Add("", MultiLang.ml.ml_string(58, "Çakışan Sürümler"), "DataWarning", "DataWarning");
                foreach (XmlNode versionNode in _changeInfo.ConflictsXML.ChildNodes)
                {
                    TreeNode versionTreeNode = conflictNode.Nodes.Add(versionNode.Attributes["Version"].Value);
                    // The decoded XmlDocument waits in Tag until the node is first expanded and
                    // merged.
                    versionTreeNode.Tag = GetDataDocument(versionNode.InnerXml);
                    versionTreeNode.Nodes.Add("#Version");
                }

                conflictNode.Expand();
            }
        }

        /// <summary>
        /// Düğümlerdeki ismin ne olduğunu anlamak için.
        /// </summary>
        private String GetName(System.Xml.XmlNode recordNode)
        {
            // Maps the RowState attribute to a localized label; a missing attribute or any other
            // state, such as Unchanged, gives "-". A value that is not a DataRowState name makes
            // Enum.Parse throw.
            if (recordNode.Attributes["RowState"] != null)
            {
                switch (((DataRowState)Enum.Parse(typeof(DataRowState), recordNode.Attributes["RowState"].Value)))
                {
                    case DataRowState.Added:
                        return MultiLang.ml.ml_string(59, "Eklendi");

                    case DataRowState.Modified:
                        return MultiLang.ml.ml_string(60, "Değiştirildi");

                    case DataRowState.Deleted:
                        return MultiLang.ml.ml_string(61, "Silindi");
                    default:
                        return "-";
                }
            }
            return "-";
        }

        /// <summary>
        /// Recordları bulmak için metot.
        /// </summary>
        private XmlNode FindRecord(XmlNode recordNode)
        {
            // The key element name comes from the version record and is used unchanged for the
            // local rows.
            String primary = GetPrimary(recordNode);

            // Without a parent table name or a key element there is nothing to match, so null is
            // returned.
            if (recordNode.ParentNode != null && recordNode.ParentNode.Attributes["Name"] != null &&
                recordNode[primary] != null)
            {
                String searchTableName = recordNode.ParentNode.Attributes["Name"].Value;
                String searchPrimaryValue = recordNode[primary].InnerText;

                foreach (XmlNode tableNode in _changeInfo.ChangesXML.DocumentElement.ChildNodes)
                {
                    // Table names compare ignoring case and key values compare exactly; the first
                    // matching row wins.
                    if (tableNode.Attributes["Name"].Value.Equals(searchTableName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (XmlNode rowNode in tableNode.ChildNodes)
                        {
                            if (rowNode[primary] != null &&
                                rowNode[primary].InnerText.Equals(searchPrimaryValue))
                            {
                                return rowNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Primary Key'in adını bulmak için metot.
        /// </summary>
        private String GetPrimary(XmlNode recordNode)
        {
            // Returns the first child element marked Primary="true" in any letter case, e.g. an ID
            // element with Primary="True" gives "ID"; with no such marker the name OBJECTID is
            // used.
            foreach (XmlNode childNode in recordNode.ChildNodes)
            {
                if (childNode.Attributes["Primary"] != null && childNode.Attributes["Primary"].Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return childNode.Name;
                }
            }
            return "OBJECTID";
        }

        /// <summary>
        /// Datayı düzenlemek için metot.
        /// </summary>
        private XmlDocument GetDataDocument(String s)
        {
            // The input is Base64 text of compressed XML: it is decoded, decompressed by
            // Sylarel.IO.Compression and loaded from memory.
            using (MemoryStream outStream = new MemoryStream(Sylarel.IO.Compression.DecompressData(System.Convert.FromBase64String(s))))
            {
                XmlDocument doc = new XmlDocument();
                // With no XmlResolver, external DTDs or entities referenced by the XML are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.Load(outStream);
                return doc;
            }
        }
    }
}
