/*
 * Runs a borderless, topmost window the size of the primary screen's working area whose pink
 * pixels are made transparent, so the user can draw over the desktop and turn the overlay on or
 * off from a tray icon or global hotkeys. Mouse down records the start point and begins a new
 * path, mouse move extends and draws it, and mouse up adds rectangle shapes and draws the result
 * straight onto the window; stamp and text modes act on mouse down. Strokes go only to the screen,
 * never into Background, so ResetForm clears them by repainting that bitmap pink, and
 * SaveScreenshot reuses the same bitmap to capture the screen. Settings supply the starting mode,
 * line size, color, save folder and hotkeys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Scribble
{
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon systemTrayIcon;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        public System.Windows.Forms.ContextMenuStrip systemTrayContextMenuStrip;
        internal System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.ToolStripMenuItem startToScribbleToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem aboutScribbleToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;

        /// <summary>
        /// Path of the current stroke. A left press disposes the previous path and starts a new
        /// one, and both move and release draw it.
        /// </summary>
        private GraphicsPath mousePath;
        public bool DrawingAllowed;
        /// <summary>
        /// Compared by string against "Freeform", "Rectangle", "Stamp" and "Text"; any other value
        /// lets a press start a path but adds nothing to it.
        /// </summary>
        public string DrawingMode;
        public int LineSize;
        public Color LineColor;
        public string DrawText;
        public System.Drawing.Font DrawTextFont;
        /// <summary>
        /// Point of the last left press, in client coordinates. Rectangle corners, the stamp's
        /// centre and text placement are all taken from it.
        /// </summary>
        public int FirstX;
        public int FirstY;
        Toolbox Toolbox;
        public TextToolbox TextToolbox;
        /// <summary>
        /// Pink-filled bitmap shown as BackgroundImage. SaveScreenshot also uses it as the capture
        /// buffer, so after a capture it holds the screen image until ResetForm fills it again.
        /// </summary>
        private Bitmap Background;
        private string SaveScreenDirectory;

        [DllImport("user32.dll", EntryPoint = "SetParent")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Mono's NotifyIcon does not join the container, and left to its finalizer it
                // hangs or crashes the exit.
                systemTrayIcon.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tray icon and its menu, and makes the form borderless, topmost,
        /// double-buffered and keyed to pink, which is what lets the pink background show the
        /// desktop through it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.systemTrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.systemTrayContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.startToScribbleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutScribbleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.systemTrayContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // systemTrayIcon
            // 
            this.systemTrayIcon.ContextMenuStrip = this.systemTrayContextMenuStrip;
            this.systemTrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("systemTrayIcon.Icon")));
            this.systemTrayIcon.Text = "Scribble";
            this.systemTrayIcon.Visible = true;
            // 
            // systemTrayContextMenuStrip
            // 
            this.systemTrayContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToScribbleToolStripMenuItem,
            this.toolStripSeparator1,
            this.optionsToolStripMenuItem,
            this.aboutScribbleToolStripMenuItem,
            this.quitToolStripMenuItem});
            this.systemTrayContextMenuStrip.Name = "systemTrayContextMenuStrip";
            this.systemTrayContextMenuStrip.Size = new System.Drawing.Size(181, 98);
            // 
            // startToScribbleToolStripMenuItem
            // 
            this.startToScribbleToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("startToScribbleToolStripMenuItem.Image")));
            this.startToScribbleToolStripMenuItem.Name = "startToScribbleToolStripMenuItem";
            this.startToScribbleToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.startToScribbleToolStripMenuItem.Text = "Start to Scribble";
            this.startToScribbleToolStripMenuItem.Click += new System.EventHandler(this.startToScribbleToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("optionsToolStripMenuItem.Image")));
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.optionsToolStripMenuItem.Text = "Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // aboutScribbleToolStripMenuItem
            // 
            this.aboutScribbleToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("aboutScribbleToolStripMenuItem.Image")));
            this.aboutScribbleToolStripMenuItem.Name = "aboutScribbleToolStripMenuItem";
            this.aboutScribbleToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.aboutScribbleToolStripMenuItem.Text = "About Scribble...";
            this.aboutScribbleToolStripMenuItem.Click += new System.EventHandler(this.aboutScribbleToolStripMenuItem_Click);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("quitToolStripMenuItem.Image")));
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "gtk-checkbox.png");
            this.imageList1.Images.SetKeyName(1, "gtk-checkbox-checked.png");
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(693, 425);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Pink;
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.systemTrayContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public MainForm()
        {
            // An empty setting is replaced by the user's Pictures folder and saved, so later runs
            // read that stored path.
            if (Properties.Settings.Default.SaveScreenDirectory == "")
            {
                DirectoryInfo PicturesDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                Properties.Settings.Default.SaveScreenDirectory = PicturesDirectory.ToString();
                Properties.Settings.Default.Save();
            }
            SaveScreenDirectory = Properties.Settings.Default.SaveScreenDirectory;

            DrawingAllowed = true;
            // These settings are read before InitializeComponent, so the mouse handlers and
            // ShowToolboxWindow see them as soon as they run.
            DrawingMode = Properties.Settings.Default.DrawingMode;
            LineSize = Properties.Settings.Default.LineSize;
            LineColor = Properties.Settings.Default.LineColor;

            InitializeComponent();

            // The form is placed on and sized to the primary screen's working area before Background
            // is created, so the bitmap matches the form's client size in pixels.
            Rectangle WorkingArea = Screen.PrimaryScreen.WorkingArea;
            StartPosition = FormStartPosition.Manual;
            Location = WorkingArea.Location;
            Width = WorkingArea.Width;
            Height = WorkingArea.Height;
            TopLevel = true;

            Background = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
        }

        private void MainForm_Load(System.Object sender, System.EventArgs e)
        {
            // Image 1 of imageList1 marks the overlay as on, and image 0 as off; StartScribble
            // switches between them.
            startToScribbleToolStripMenuItem.Image = imageList1.Images[1];

            // The Toolbox must exist before any mouse or toggle event, since MainForm_MouseDown
            // and StartScribble call it without checking for null.
            ShowToolboxWindow();
            // Fills Background with pink so the whole form starts fully transparent.
            ResetForm();
            Program.KeyboardHook.KeyIntercepted += KeyboardHook_KeyIntercepted;
        }

        private void ShowToolboxWindow()
        {
            // Gives the toolbox a reference back to this form and seeds its color panel and line
            // size from the current values.
            Toolbox = new Toolbox();
            Toolbox.TopLevel = true;
            Toolbox.TopMost = true;
            Toolbox.MainForm = this;
            Toolbox.selectedColorPanel.BackColor = LineColor;
            Toolbox.lineSizeNumericUpDown.Value = LineSize;
            Toolbox.Show();
        }

        private void MainForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Raises the toolbox on every click so it stays above this topmost overlay.
            Toolbox.BringToFront();

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                FirstX = e.X;
                FirstY = e.Y;
                mousePath?.Dispose();
                mousePath = new GraphicsPath();
                mousePath.StartFigure();

                // The stamp file is loaded again on each click and centred on the cursor. For
                // example, a 64×48 image clicked at (100, 100) is drawn with its top-left corner
                // at (68, 76). An empty path setting draws nothing.
                if (DrawingMode == "Stamp")
                {
                    if (Properties.Settings.Default.StampImagePath != "")
                    {
                        Bitmap StampImage = new Bitmap(Properties.Settings.Default.StampImagePath);

                        Graphics G = CreateGraphics();
                        G.DrawImage(StampImage, new Point(e.X - StampImage.Width / 2, e.Y - StampImage.Height / 2));
                        G.Dispose();
                        StampImage.Dispose();
                    }
                }
                else if (DrawingMode == "Text")
                {
                    // Only one text toolbox is open at a time; clearing the field on FormClosed
                    // lets the next click in Text mode open a new one at the press point, 10
                    // pixels lower.
                    if (TextToolbox == null)
                    {
                        TextToolbox = new TextToolbox();
                        TextToolbox.MainForm = this;
                        TextToolbox.Location = new Point(FirstX, FirstY + 10);
                        TextToolbox.Show();
                        TextToolbox.FormClosed += (s, a) => TextToolbox = null;
                    }
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right click toggles the overlay, which hides the form while it is showing.
                StartScribble();
            }
        }

        /// <summary>
        /// Draws DrawText in LineColor at the last press point. It disposes DrawTextFont and clears
        /// DrawText afterwards, so a caller must set both again before each call.
        /// </summary>
        public void DrawString()
        {
            Graphics G = CreateGraphics();
            SolidBrush TextBrush = new SolidBrush(LineColor);
            G.DrawString(DrawText, DrawTextFont, TextBrush, FirstX, FirstY);
            G.Dispose();
            TextBrush.Dispose();
            DrawText = null;
            DrawTextFont.Dispose();
        }

        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Only Freeform adds points while dragging. AddLines joins each new point to the
                // last one in the figure, so the path becomes a connected line; in Rectangle mode
                // the path is still empty and nothing appears until release.
                if (DrawingMode == "Freeform")
                {
                    Point[] PointData = { new Point(e.X, e.Y), new Point(e.X, e.Y) };
                    mousePath.AddLines(PointData);
                }

                // The whole path is drawn again on each move, with the current color and size,
                // over what was drawn before.
                Pen MousePen = new Pen(LineColor, LineSize);
                Graphics G = CreateGraphics();
                G.DrawPath(MousePen, mousePath);
                G.Dispose();
                MousePen.Dispose();
            }
        }

        private void MainForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (DrawingMode == "Rectangle")
                {   //Left Top corner to Right bottom corner
                    // The press and release points can be any two opposite corners, so each branch
                    // takes the smaller x and y as the origin and the differences as the size. For
                    // example, a press at (200, 50) and a release at (120, 90) take the second
                    // branch and give Rectangle(120, 50, 80, 40). If either coordinate is equal at
                    // both ends, no branch matches and no rectangle is added.
                    if (FirstX < e.X && FirstY < e.Y)
                    {
                        Rectangle LeftTopRightBottomRectangle = new Rectangle(FirstX, FirstY, e.X - FirstX, e.Y - FirstY);
                        mousePath.AddRectangle(LeftTopRightBottomRectangle);
                    }//Right Top corner to Left bottom corner
                    else if (FirstX > e.X && FirstY < e.Y)
                    {
                        Rectangle RightTopLeftBottomRectangle = new Rectangle(e.X, FirstY, FirstX - e.X, e.Y - FirstY);
                        mousePath.AddRectangle(RightTopLeftBottomRectangle);
                    } //Right bottom corner to Left top corner
                    else if (FirstX > e.X && FirstY > e.Y)
                    {
                        Rectangle RightBottomLeftTopRectangle = new Rectangle(e.X, e.Y, FirstX - e.X, FirstY - e.Y);
                        mousePath.AddRectangle(RightBottomLeftTopRectangle);
                    }
                    else if (FirstX < e.X && FirstY > e.Y)
                    {
                        Rectangle LeftBottomRightTopRectangle = new Rectangle(FirstX, e.Y, e.X - FirstX, FirstY - e.Y);
                        mousePath.AddRectangle(LeftBottomRightTopRectangle);
                    }
                }

                Pen MousePen = new Pen(LineColor, LineSize);
                Graphics G = CreateGraphics();
                G.DrawPath(MousePen, mousePath);
                G.Dispose();
                MousePen.Dispose();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the line size is written back to settings here.
            Properties.Settings.Default.LineSize = LineSize;
            Properties.Settings.Default.Save();
        }

        public void ResetForm()
        {
            try
            {
                // Covers the whole form with pink. Invalidate then repaints from BackgroundImage,
                // which erases every stroke drawn onto the window with CreateGraphics.
                using (Graphics G = Graphics.FromImage(Background))
                {
                    G.FillRectangle(Brushes.Pink, new Rectangle(0, 0, Width, Height));
                }
                BackgroundImage = Background;
                TransparencyKey = Color.Pink;
                Invalidate();
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }

        public void SaveScreenshot()
        {
            try
            {
                using (Graphics G = Graphics.FromImage(Background))
                {
                    // Copies the screen area behind the form's desktop bounds into Background, so
                    // the saved image shows the desktop together with the visible strokes.
                    G.CopyFromScreen(DesktopBounds.X, DesktopBounds.Y, 0, 0, DesktopBounds.Size, CopyPixelOperation.SourceCopy);
                    // The long date and the long time can contain characters such as ":" that
                    // Windows does not allow in file names, so the next line strips them. For
                    // example, a time of "14:05:33" becomes "140533".
                    string Filename = "Screenshot_" + DateTime.Now.Date.ToLongDateString() + "_" + DateTime.Now.ToLongTimeString() + ".bmp";
                    Filename = Regex.Replace(Filename, @"[?:\/*""<>|]", "");
                    // The file goes into the folder read from settings in the constructor, not the
                    // current setting value.
                    string path = Path.Combine(SaveScreenDirectory, Filename);

                    Background.Save(path, ImageFormat.Bmp);
                    systemTrayIcon.BalloonTipTitle = "Screenshot taken.";
                    systemTrayIcon.BalloonTipText = "Saved to: " + path;
                    systemTrayIcon.ShowBalloonTip(1000);
                }
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }

        private void startToScribbleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartScribble();
        }

        private void StartScribble()
        {
            // Hiding or showing the form also hides or shows the toolbox and changes the menu
            // image. Showing calls ResetForm first, so earlier strokes are not shown again.
            if (Visible == true)
            {
                startToScribbleToolStripMenuItem.Image = imageList1.Images[0];
                Visible = false;
                Toolbox.Visible = false;
                systemTrayIcon.BalloonTipTitle = "Scribble Disabled";
                systemTrayIcon.BalloonTipText = "You can now interact with your desktop.";
                systemTrayIcon.ShowBalloonTip(1000);
            }
            else if (Visible == false)
            {
                startToScribbleToolStripMenuItem.Image = imageList1.Images[1];
                ResetForm();
                Visible = true;
                Toolbox.Visible = true;
                systemTrayIcon.BalloonTipTitle = "Scribble Enabled";
                systemTrayIcon.BalloonTipText = "You can now scribble on your desktop.";
                systemTrayIcon.ShowBalloonTip(1000);
            }
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Options Options = new Options();
                Options.MainForm = this;

                // Making the options dialog owned by this form keeps it above the topmost overlay
                // while it is open.
                AddOwnedForm(Options);
                Options.ShowDialog();
                Options.Dispose();
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }

        private void aboutScribbleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                AboutBox AboutBox = new AboutBox();
                AboutBox.ShowDialog();
                AboutBox.Dispose();
            }
            catch (Exception ex)
            {
                LogError(ex.ToString());
            }
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes to ErrorReport.txt in the current working directory. Each entry starts with the
        /// local time as a Windows file time, a count of 100-nanosecond intervals since 1601 UTC.
        /// </summary>
        private void LogError(string ErrorReport)
        {
            if (File.Exists("ErrorReport.txt"))
            {
                StreamWriter Writer = File.AppendText("ErrorReport.txt");
                Writer.WriteLine(DateTime.Now.ToFileTimeUtc() + ": " + ErrorReport);
                Writer.Close();
                Writer.Dispose();
            }
            else
            {
                StreamWriter Writer = File.CreateText("ErrorReport.txt");
                Writer.WriteLine(DateTime.Now.ToFileTimeUtc() + ": " + ErrorReport);
                Writer.Close();
                Writer.Dispose();
            }
        }

        /// <summary>
        /// The hotkey settings are read again on every intercepted key, so changes from the options
        /// dialog take effect without restarting. Spaces are removed from each stored key name
        /// before it is compared with e.KeyName.
        /// </summary>
        private void KeyboardHook_KeyIntercepted(KeyboardHook.KeyboardHookEventArgs e)
        {
            string HotkeyStartScribble = Properties.Settings.Default.HotkeyStartScribble;
            string HotkeyModifierStartScribble = Properties.Settings.Default.HotkeyModifierStartScribble;

            string HotkeyClearScreen = Properties.Settings.Default.HotkeyClearScreen;
            string HotkeyModifierClearScreen = Properties.Settings.Default.HotkeyModifierClearScreen;

            string HotkeySaveScreen = Properties.Settings.Default.HotkeySaveScreen;
            string HotkeyModifierSaveScreen = Properties.Settings.Default.HotkeyModifierSaveScreen;

            if (Properties.Settings.Default.EnableHotkeys)
            {
                // The checks run in order, so if two actions share a key, only the first one is
                // tried, and its modifier test decides whether anything happens.
                if (e.KeyName == HotkeyStartScribble.Replace(" ", ""))
                {
                    if (HotkeyModifierStartScribble != "None")
                    {
                        // ModifierKeys.ToString() lists every held modifier, for example "Shift,
                        // Control". The substring test therefore still matches a "Control" setting
                        // when other modifiers are held as well.
                        if (System.Windows.Forms.Control.ModifierKeys.ToString().Contains(HotkeyModifierStartScribble))
                        {
                            StartScribble();
                        }
                    }
                    else
                    {
                        StartScribble();
                    }
                }
                else if (e.KeyName == HotkeyClearScreen.Replace(" ", ""))
                {
                    if (HotkeyModifierClearScreen != "None")
                    {
                        if (System.Windows.Forms.Control.ModifierKeys.ToString().Contains(HotkeyModifierClearScreen))
                        {
                            ResetForm();
                        }
                    }
                    else
                    {
                        ResetForm();
                    }
                }
                else if (e.KeyName == HotkeySaveScreen.Replace(" ", ""))
                {
                    if (HotkeyModifierSaveScreen != "None")
                    {
                        if (System.Windows.Forms.Control.ModifierKeys.ToString().Contains(HotkeyModifierSaveScreen))
                        {
                            SaveScreenshot();
                        }
                    }
                    else
                    {
                        SaveScreenshot();
                    }
                }
            }
        }
    }
}
