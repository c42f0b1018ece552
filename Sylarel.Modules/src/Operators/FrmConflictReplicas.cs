/*
 * Shows a conflict message with an icon and, through AddReplicas, a table of the conflicting
 * versions, and lets the user continue (OK) or cancel. The constructor sets the texts, buttons and
 * icon; AddReplicas fills the list afterwards.
 */
using System;
using System.Windows.Forms;

using Sylarel.Windows.Forms;
using ZenbeRex.DataTransfer;
using Sylarel.Modules.src.Utils;

namespace Sylarel.Modules.src.Operators
{
    /// <summary>
    /// Çakışan replikaları göstermek için bir form.
    /// </summary>
    internal partial class FrmConflictReplicas : SylarelForm
    {
        internal FrmConflictReplicas(String message,CVSMessageIcon icon)
        {
            InitializeComponent();

            this.BannerLogo = Properties.Resources.Logo;

            Footer[FormFooterPanel.ButtonType.OK].Text = MultiLang.ml.ml_string(74, "Devam");
            Footer[FormFooterPanel.ButtonType.Cancel].Text = MultiLang.ml.ml_string(75, "İptal");
            // Both footer buttons close the dialog through their DialogResult; Enter and Escape
            // trigger them via AcceptButton and CancelButton.
            Footer[FormFooterPanel.ButtonType.OK].DialogResult = DialogResult.OK;
            Footer[FormFooterPanel.ButtonType.Cancel].DialogResult = DialogResult.Cancel;
            AcceptButton = Footer[FormFooterPanel.ButtonType.OK];
            CancelButton = Footer[FormFooterPanel.ButtonType.Cancel];

            cntList.View = View.Details;
            cntList.FullRowSelect = true;
            cntList.MultiSelect = true;

            PrimaryText = MultiLang.ml.ml_string(76, "Çatışmayı Yönet");
            SecondaryText = MultiLang.ml.ml_string(77, "Sürümler arasında çatışma tespit edildi.") + MultiLang.ml.ml_string(78, "Yönetim için bu ekranı kullanın."); 

            lblMessage.Text = message;
            // Icon values not listed here leave the picture box empty.
            switch (icon)
            {
                case CVSMessageIcon.Error:
                    cntImage.Image = Properties.Resources.error;
                    break;
                case CVSMessageIcon.Warning:
                    cntImage.Image = Properties.Resources.warning;
                    break;
                case CVSMessageIcon.Information:
                    cntImage.Image = Properties.Resources.information;
                    break;
            }
        }

        public void AddReplicas(ReplicaInfo[] replicas)
        {
            // A null or empty array leaves the list untouched, with no columns at all.
            if (replicas != null && replicas.Length > 0)
            {
                // Columns are rebuilt on each call but existing items are not cleared, so repeated
                // calls append further rows.
                cntList.Columns.Clear();
                cntList.Columns.Add(MultiLang.ml.ml_string(70, "Sürüm"), 100);
                cntList.Columns.Add(MultiLang.ml.ml_string(71, "Kullanıcı"), 140);
                cntList.Columns.Add(MultiLang.ml.ml_string(72, "Tarih"), 120);
                cntList.Columns.Add(MultiLang.ml.ml_string(73, "Açıklama"), 160);

                foreach (ReplicaInfo info in replicas)
                {
                    ListViewItem item = cntList.Items.Add(info.Version);
                    item.SubItems.Add(info.UserName);
                    item.SubItems.Add(info.Date);
                    item.SubItems.Add(info.Description);
                }
            }
        }
    }
}
