using System;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Properties;

namespace Telsalia
{
    /// <summary>
    /// Help > About: the program's name, version and authors.
    /// </summary>
    public class frmAbout : Form
    {
        private Label lblTitle;
        private Label lblVersion;
        private Label lblAuthors;
        private Button btnOK;

        public frmAbout()
        {
            InitializeComponent();
            this.lblVersion.Text = "Version " + Resources.Version;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblVersion = new Label();
            this.lblAuthors = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font(Control.DefaultFont.FontFamily, 14F, FontStyle.Bold);
            this.lblTitle.Location = new Point(16, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Telsalia";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(18, 52);
            this.lblVersion.Name = "lblVersion";
            // 
            // lblAuthors
            // 
            this.lblAuthors.AutoSize = true;
            this.lblAuthors.Location = new Point(18, 76);
            this.lblAuthors.Name = "lblAuthors";
            this.lblAuthors.Text = "by Alex Doe and Sam Roe";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(206, 108);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 26);
            this.btnOK.Text = "OK";
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(296, 148);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblAuthors);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About Telsalia";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
