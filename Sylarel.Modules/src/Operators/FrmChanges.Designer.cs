namespace Sylarel.Modules.src.Operators
{
    partial class FrmChanges
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ImageList cntImages;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmChanges));
            this.cntImages = new System.Windows.Forms.ImageList(this.components);
            this.cntSplitMain = new System.Windows.Forms.SplitContainer();
            this.cntChangesTree = new System.Windows.Forms.TreeView();
            this.cntChangesList = new System.Windows.Forms.ListView();
            this.clmnHeaderProperty = new System.Windows.Forms.ColumnHeader();
            this.clmnHeaderOriginal = new System.Windows.Forms.ColumnHeader();
            this.clmnHeaderCurrent = new System.Windows.Forms.ColumnHeader();
            this.pnlOperations = new System.Windows.Forms.Panel();
            this.btnShowCurrent = new System.Windows.Forms.Button();
            this.btnShowOld = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cntSplitMain.Panel1.SuspendLayout();
            this.cntSplitMain.Panel2.SuspendLayout();
            this.cntSplitMain.SuspendLayout();
            this.pnlOperations.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cntImages
            // 
            this.cntImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cntImages.ImageStream")));
            this.cntImages.TransparentColor = System.Drawing.Color.Transparent;
            this.cntImages.Images.SetKeyName(0, "Data");
            this.cntImages.Images.SetKeyName(1, "Added");
            this.cntImages.Images.SetKeyName(2, "Deleted");
            this.cntImages.Images.SetKeyName(3, "Modified");
            this.cntImages.Images.SetKeyName(4, "DataWarning");
            // 
            // cntSplitMain
            // 
            resources.ApplyResources(this.cntSplitMain, "cntSplitMain");
            this.cntSplitMain.Name = "cntSplitMain";
            // 
            // cntSplitMain.Panel1
            // 
            this.cntSplitMain.Panel1.Controls.Add(this.cntChangesTree);
            // 
            // cntSplitMain.Panel2
            // 
            this.cntSplitMain.Panel2.Controls.Add(this.cntChangesList);
            this.cntSplitMain.Panel2.Controls.Add(this.pnlOperations);
            // 
            // cntChangesTree
            // 
            resources.ApplyResources(this.cntChangesTree, "cntChangesTree");
            this.cntChangesTree.ImageList = this.cntImages;
            this.cntChangesTree.Name = "cntChangesTree";
            // 
            // cntChangesList
            // 
            this.cntChangesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmnHeaderProperty,
            this.clmnHeaderOriginal,
            this.clmnHeaderCurrent});
            resources.ApplyResources(this.cntChangesList, "cntChangesList");
            this.cntChangesList.Name = "cntChangesList";
            this.cntChangesList.UseCompatibleStateImageBehavior = false;
            this.cntChangesList.View = System.Windows.Forms.View.Details;
            // 
            // clmnHeaderProperty
            // 
            resources.ApplyResources(this.clmnHeaderProperty, "clmnHeaderProperty");
            // 
            // clmnHeaderOriginal
            // 
            resources.ApplyResources(this.clmnHeaderOriginal, "clmnHeaderOriginal");
            // 
            // clmnHeaderCurrent
            // 
            resources.ApplyResources(this.clmnHeaderCurrent, "clmnHeaderCurrent");
            // 
            // pnlOperations
            // 
            this.pnlOperations.Controls.Add(this.btnShowCurrent);
            this.pnlOperations.Controls.Add(this.btnShowOld);
            resources.ApplyResources(this.pnlOperations, "pnlOperations");
            this.pnlOperations.Name = "pnlOperations";
            // 
            // btnShowCurrent
            // 
            resources.ApplyResources(this.btnShowCurrent, "btnShowCurrent");
            this.btnShowCurrent.Name = "btnShowCurrent";
            this.btnShowCurrent.UseVisualStyleBackColor = true;
            // 
            // btnShowOld
            // 
            resources.ApplyResources(this.btnShowOld, "btnShowOld");
            this.btnShowOld.Name = "btnShowOld";
            this.btnShowOld.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cntSplitMain, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // FrmChanges
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FrmChanges";
            this.PrimaryText = "Değişiklik Raporu";
            this.SecondaryText = "Değişikleri izlemek için bu ekranı kullanın";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.cntSplitMain.Panel1.ResumeLayout(false);
            this.cntSplitMain.Panel2.ResumeLayout(false);
            this.cntSplitMain.ResumeLayout(false);
            this.pnlOperations.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer cntSplitMain;
        private System.Windows.Forms.TreeView cntChangesTree;
        private System.Windows.Forms.ListView cntChangesList;
        private System.Windows.Forms.ColumnHeader clmnHeaderProperty;
        private System.Windows.Forms.ColumnHeader clmnHeaderOriginal;
        private System.Windows.Forms.ColumnHeader clmnHeaderCurrent;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnShowOld;
        private System.Windows.Forms.Button btnShowCurrent;
        private System.Windows.Forms.Panel pnlOperations;


    }
}
