/*
 * Small always-on-top window where the user types a string and picks a font. OK hands both to
 * MainForm, asks it to draw, and closes; Cancel only closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scribble
{
    public class TextToolbox : Form
    {
        internal TextBox textBox;
        private Button fontButton;
        internal Button okButton;
        private Button cancelButton;
        private FontDialog fontDialog;

        public MainForm MainForm;

        public TextToolbox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.textBox = new TextBox();
            this.fontButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.fontDialog = new FontDialog();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.SetBounds(8, 8, 236, 20);
            // 
            // fontButton
            // 
            this.fontButton.Text = "Font...";
            this.fontButton.SetBounds(8, 36, 76, 24);
            this.fontButton.Click += new EventHandler(this.fontButton_Click);
            // 
            // okButton
            // 
            this.okButton.Text = "OK";
            this.okButton.SetBounds(88, 36, 76, 24);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Text = "Cancel";
            this.cancelButton.SetBounds(168, 36, 76, 24);
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // TextToolbox
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(252, 68);
            this.Controls.AddRange(new Control[] {
            this.textBox,
            this.fontButton,
            this.okButton,
            this.cancelButton});
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            // MainForm places the window below the click, which only a manual start position keeps.
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Text";
            // Above the overlay, which is TopMost too.
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private void fontButton_Click(object sender, EventArgs e)
        {
            // The dialog's result is not checked; OK later reads whatever fontDialog.Font holds.
            fontDialog.ShowDialog();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // MainForm must be assigned before OK is pressed, or these calls throw.
            MainForm.DrawText = textBox.Text;
            // DrawString disposes the font it is given, so each draw gets a copy.
            MainForm.DrawTextFont = (Font)fontDialog.Font.Clone();
            MainForm.DrawString();
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
