namespace Sylarel.Modules.src.LogIn
{
    partial class FrmLogIn
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogIn));
            this.ucLogIn = new Sylarel.Modules.src.LogIn.UcLogIn();
            this.SuspendLayout();
            // 
            // ucLogIn
            // 
            resources.ApplyResources(this.ucLogIn, "ucLogIn");
            this.ucLogIn.Name = "ucLogIn";
            this.ucLogIn.Password = "";
            this.ucLogIn.UserName = "";
            // 
            // FrmLogIn
            // 
            this.Appearance = Sylarel.Windows.Forms.SylarelForm.FormAppearance.Dialog;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucLogIn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLogIn";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.ucLogIn, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private UcLogIn ucLogIn;
    }
}
