/*
 * Fixed-size dialog showing the assembly's product name and version in bold above a set
 * description; OK, or Enter through AcceptButton, closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scribble
{
    public class AboutBox : Form
    {
        internal Label productLabel;
        private Label descriptionLabel;
        internal Button okButton;

        public AboutBox()
        {
            InitializeComponent();
            // Name and version come from the assembly, as the build file sets them.
            productLabel.Text = Application.ProductName + " " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            this.productLabel = new Label();
            this.descriptionLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // productLabel
            // 
            this.productLabel.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            this.productLabel.SetBounds(12, 12, 296, 20);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Text = "Draw, stamp images and write text on a see-through layer over your desktop.";
            this.descriptionLabel.SetBounds(12, 36, 296, 32);
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Text = "OK";
            this.okButton.SetBounds(232, 76, 76, 24);
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(320, 110);
            this.Controls.AddRange(new Control[] {
            this.productLabel,
            this.descriptionLabel,
            this.okButton});
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About Scribble";
            this.ResumeLayout(false);
        }
    }
}
