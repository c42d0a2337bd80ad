/*
 * Floating tool window whose controls forward choices straight into MainForm. The mode buttons set
 * the drawing mode from their own text, and the colour panel and line-size box set the pen. Two
 * further buttons clear the overlay or save a screenshot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scribble
{
    public class Toolbox : Form
    {
        private Button freeformButton;
        private Button rectangleButton;
        private Button stampButton;
        private Button textButton;
        internal Panel selectedColorPanel;
        internal NumericUpDown lineSizeNumericUpDown;
        private Button clearButton;
        private Button saveScreenshotButton;
        private ColorDialog colorDialog;

        /// <summary>
        /// Every handler below dereferences this, so it must be set before the toolbox is used.
        /// </summary>
        public MainForm MainForm;

        public Toolbox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.freeformButton = new Button();
            this.rectangleButton = new Button();
            this.stampButton = new Button();
            this.textButton = new Button();
            this.selectedColorPanel = new Panel();
            this.lineSizeNumericUpDown = new NumericUpDown();
            this.clearButton = new Button();
            this.saveScreenshotButton = new Button();
            this.colorDialog = new ColorDialog();
            this.SuspendLayout();
            // 
            // The four mode buttons are named after the drawing modes that MainForm's mouse
            // handlers test, and modeButton_Click passes the button's text on as the mode.
            // 
            this.freeformButton.Text = "Freeform";
            this.freeformButton.SetBounds(8, 8, 90, 24);
            this.freeformButton.Click += new EventHandler(this.modeButton_Click);
            this.rectangleButton.Text = "Rectangle";
            this.rectangleButton.SetBounds(8, 36, 90, 24);
            this.rectangleButton.Click += new EventHandler(this.modeButton_Click);
            this.stampButton.Text = "Stamp";
            this.stampButton.SetBounds(8, 64, 90, 24);
            this.stampButton.Click += new EventHandler(this.modeButton_Click);
            this.textButton.Text = "Text";
            this.textButton.SetBounds(8, 92, 90, 24);
            this.textButton.Click += new EventHandler(this.modeButton_Click);
            // 
            // selectedColorPanel
            // 
            this.selectedColorPanel.BorderStyle = BorderStyle.FixedSingle;
            this.selectedColorPanel.Cursor = Cursors.Hand;
            this.selectedColorPanel.SetBounds(8, 124, 90, 24);
            this.selectedColorPanel.Click += new EventHandler(this.selectedColorPanel_Click);
            // 
            // lineSizeNumericUpDown
            // 
            this.lineSizeNumericUpDown.Minimum = 1;
            this.lineSizeNumericUpDown.Maximum = 100;
            this.lineSizeNumericUpDown.SetBounds(8, 156, 90, 24);
            this.lineSizeNumericUpDown.ValueChanged += new EventHandler(this.lineSizeNumericUpDown_ValueChanged);
            // 
            // clearButton
            // 
            this.clearButton.Text = "Clear";
            this.clearButton.SetBounds(8, 188, 90, 24);
            this.clearButton.Click += new EventHandler(this.clearButton_Click);
            // 
            // saveScreenshotButton
            // 
            this.saveScreenshotButton.Text = "Screenshot";
            this.saveScreenshotButton.SetBounds(8, 216, 90, 24);
            this.saveScreenshotButton.Click += new EventHandler(this.saveScreenshotButton_Click);
            // 
            // Toolbox
            // 
            // No close box: the toolbox is hidden and shown with the overlay, which keeps using it.
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Text = "Toolbox";
            this.ClientSize = new Size(106, 248);
            this.Controls.AddRange(new Control[] {
            this.freeformButton,
            this.rectangleButton,
            this.stampButton,
            this.textButton,
            this.selectedColorPanel,
            this.lineSizeNumericUpDown,
            this.clearButton,
            this.saveScreenshotButton});
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        private void modeButton_Click(object sender, EventArgs e)
        {
            MainForm.DrawingMode = ((Button)sender).Text;
        }

        private void selectedColorPanel_Click(object sender, EventArgs e)
        {
            // Seeded with the current colour. Panel and MainForm change together and only on OK,
            // so the panel keeps showing the colour in use.
            colorDialog.Color = MainForm.LineColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                MainForm.LineColor = colorDialog.Color;
                selectedColorPanel.BackColor = colorDialog.Color;
            }
        }

        private void lineSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Value is a decimal kept between 1 and 100, so the cast never overflows. ValueChanged
            // also fires when code sets Value.
            MainForm.LineSize = (int)lineSizeNumericUpDown.Value;
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            MainForm.ResetForm();
        }

        private void saveScreenshotButton_Click(object sender, EventArgs e)
        {
            MainForm.SaveScreenshot();
        }
    }
}
