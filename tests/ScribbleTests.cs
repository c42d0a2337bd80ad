/*
 * xUnit tests that drive a real, shown MainForm and check results through screen pixels, files in
 * a temporary folder, and private fields read by reflection. Each test gets a fresh instance,
 * whose constructor resets user settings, replaces the keyboard hook and shows the form; Dispose
 * tears these down. Input is faked: mouse events by invoking Control's protected handlers, keys by
 * feeding key-down messages straight to the hook. Modal dialogs are answered from an
 * Application.Idle handler.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Scribble.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scribble.Tests
{
    /// <summary>
    /// Tests share Settings.Default, Program.KeyboardHook, the temp folder and the screen itself,
    /// which is why parallel runs are disabled.
    /// </summary>
    public class ScribbleTests : IDisposable
    {
        private readonly string Folder = Path.Combine(Path.GetTempPath(), "scribble-tests");
        private readonly MainForm Form;

        public ScribbleTests()
        {
            // Settings.Default is process-wide, so it is reset to the declared defaults
            // (Control+F9, red, line size 3) before each form is built.
            Settings.Default.Reset();
            Directory.CreateDirectory(Folder);
            // Set before MainForm is built; the screenshot tests look for files in this folder.
            Settings.Default.SaveScreenDirectory = Folder;
            Program.KeyboardHook = new KeyboardHook();
            Form = new MainForm();
            Form.Show();
            // Mono cascades each new toolbox; this one is kept off the strokes the tests draw.
            Toolbox.Location = new Point(800, 0);
            // Lets the form and toolbox paint before any test reads pixels.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The toolbox is a separate form, so it is disposed on its own.
            Toolbox.Dispose();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }

        private Toolbox Toolbox
        {
            // Read by reflection on each access, since the toolbox sits in a private field of
            // MainForm.
            get { return (Toolbox)Field("Toolbox").GetValue(Form); }
        }

        private FieldInfo Field(string Name)
        {
            // Returns null when no private instance field has that name, and the caller's GetValue
            // then throws.
            return typeof(MainForm).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        private void Mouse(string Event, MouseButtons Button, int X, int Y)
        {
            // Invokes the protected OnMouseDown, OnMouseMove or OnMouseUp, so the form's mouse
            // handling runs without real input.
            typeof(Control).GetMethod(Event, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { new MouseEventArgs(Button, 1, X, Y, 0) });
        }

        private void Drag(int X1, int Y1, int X2, int Y2)
        {
            // For Drag(100, 100, 300, 100) the moves land at (200, 100) and then (300, 100).
            Mouse("OnMouseDown", MouseButtons.Left, X1, Y1);
            Mouse("OnMouseMove", MouseButtons.Left, (X1 + X2) / 2, (Y1 + Y2) / 2);
            Mouse("OnMouseMove", MouseButtons.Left, X2, Y2);
            Mouse("OnMouseUp", MouseButtons.Left, X2, Y2);
        }

        private void Press(Keys Key)
        {
            // 0x0100 is the key-down message the hook checks for, and WParam carries the key code,
            // which the hook names, e.g. "F9" or "PrintScreen".
            Message M = Message.Create(Form.Handle, 0x0100, (IntPtr)Key, IntPtr.Zero);
            // Called directly, so the key arrives without window focus and with no modifier
            // pressed.
            Program.KeyboardHook.PreFilterMessage(ref M);
        }

        private static int Pixel(int X, int Y)
        {
            // Pending paints must reach the screen before it is sampled.
            Application.DoEvents();
            using (Bitmap B = new Bitmap(1, 1))
            using (Graphics G = Graphics.FromImage(B))
            {
                G.CopyFromScreen(X, Y, 0, 0, new Size(1, 1));
                // Compared as ARGB ints because Color equality also compares names, so Color.Red
                // would not equal the same colour read back.
                return B.GetPixel(0, 0).ToArgb();
            }
        }

        // Acts on the first visible form of type T once a modal loop is idle, then lets it close.
        private static void OnDialog<T>(Action<T> Act) where T : Form
        {
            // Declared before assignment so the lambda can unsubscribe itself.
            EventHandler Idle = null;
            Idle = (s, e) =>
            {
                T Dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (Dialog != null)
                {
                    // Unsubscribing first makes it act at most once, though more idle events
                    // follow.
                    Application.Idle -= Idle;
                    Act(Dialog);
                }
            };
            // Must be registered before the menu click, because ShowDialog blocks the test until
            // the dialog closes.
            Application.Idle += Idle;
        }

        private string[] Screenshots()
        {
            // The pattern skips other files in the folder, such as the stamp image.
            return Directory.GetFiles(Folder, "Screenshot_*.bmp");
        }

        [Fact]
        public void Start_covers_the_working_area_and_right_click_or_tray_menu_toggles_it()
        {
            Rectangle Area = Screen.PrimaryScreen.WorkingArea;
            Assert.Equal(Area, Form.Bounds);
            Assert.True(Toolbox.Visible);
            // The test expects pink wherever nothing has been drawn.
            Assert.Equal(Color.Pink.ToArgb(), Pixel(Area.Width / 2, Area.Height / 2));

            Mouse("OnMouseDown", MouseButtons.Right, 10, 10);
            Assert.False(Form.Visible);
            Assert.False(Toolbox.Visible);

            Form.startToScribbleToolStripMenuItem.PerformClick();
            Assert.True(Form.Visible);
            Assert.True(Toolbox.Visible);
        }

        [Fact]
        public void Hotkeys_fire_through_the_hook_only_when_enabled_and_with_their_modifier()
        {
            // The default needs Control and Press sends none, so the form must stay visible.
            Press(Keys.F9);
            Assert.True(Form.Visible);

            Settings.Default.HotkeyModifierStartScribble = "None";
            Settings.Default.EnableHotkeys = false;
            Press(Keys.F9);
            Assert.True(Form.Visible);

            Settings.Default.EnableHotkeys = true;
            // Hotkeys are now enabled and no modifier is needed, so F9 alone hides the form.
            Press(Keys.F9);
            Assert.False(Form.Visible);

            // "Print Screen" is stored with a space, the hook reports "PrintScreen".
            Press(Keys.F9);
            // The save hotkey's default modifier is None, so this press should write exactly one
            // file.
            Press(Keys.PrintScreen);
            Assert.Single(Screenshots());
        }

        [Fact]
        public void Freeform_draws_in_the_line_colour_and_the_clear_hotkey_wipes_it()
        {
            // The stroke runs along y = 100 from x = 100 to 300, so (250, 100) lies on it.
            Drag(100, 100, 300, 100);
            Assert.Equal(Color.Red.ToArgb(), Pixel(250, 100));

            Settings.Default.HotkeyModifierClearScreen = "None";
            Press(Keys.F10);
            Assert.Equal(Color.Pink.ToArgb(), Pixel(250, 100));
        }

        [Theory]
        [InlineData(300, 400, 380, 440)]
        [InlineData(380, 400, 300, 440)]
        [InlineData(380, 440, 300, 400)]
        [InlineData(300, 440, 380, 400)]
        [InlineData(300, 400, 300, 440)]
        public void Rectangle_is_drawn_for_every_drag_direction(int X1, int Y1, int X2, int Y2)
        {
            Form.DrawingMode = "Rectangle";
            Drag(X1, Y1, X2, Y2);

            System.Drawing.Drawing2D.GraphicsPath Path = (System.Drawing.Drawing2D.GraphicsPath)Field("mousePath").GetValue(Form);
            // A drag with no width is expected to leave the path empty.
            if (X1 == X2)
            {
                Assert.Equal(0, Path.PointCount);
                return;
            }
            // Every corner order gives one rectangle: (380, 440) to (300, 400) yields left 300,
            // top 400, width 80, height 40. (300, 420) lies on its left edge.
            Assert.Equal(new RectangleF(300, 400, 80, 40), Path.GetBounds());
            Assert.Equal(Color.Red.ToArgb(), Pixel(300, 420));
        }

        [Fact]
        public void Stamp_is_centred_on_the_click_and_skipped_with_no_image_set()
        {
            string Image = System.IO.Path.Combine(Folder, "stamp.png");
            using (Bitmap B = new Bitmap(20, 20))
            {
                Graphics.FromImage(B).Clear(Color.Blue);
                B.Save(Image);
            }
            Form.DrawingMode = "Stamp";
            Mouse("OnMouseDown", MouseButtons.Left, 300, 300);
            // No stamp path is set yet, so nothing should be drawn.
            Assert.Equal(Color.Pink.ToArgb(), Pixel(300, 300));

            Settings.Default.StampImagePath = Image;
            Mouse("OnMouseDown", MouseButtons.Left, 300, 300);
            // The 20x20 image centred on (300, 300) covers 290 to 309 on both axes: (291, 291) is
            // inside, (289, 300) just left of it.
            Assert.Equal(Color.Blue.ToArgb(), Pixel(291, 291));
            Assert.Equal(Color.Pink.ToArgb(), Pixel(289, 300));
        }

        [Fact]
        public void Screenshot_saves_the_screen_with_strokes_into_the_folder_without_colons()
        {
            Drag(100, 100, 300, 100);
            Form.SaveScreenshot();

            // Fails unless exactly one screenshot exists, and returns its path.
            string File = Assert.Single(Screenshots());
            Assert.DoesNotContain(":", System.IO.Path.GetFileName(File));
            using (Bitmap B = new Bitmap(File))
            {
                Assert.Equal(Color.Red.ToArgb(), B.GetPixel(250, 100).ToArgb());
            }
            // A second screenshot a moment later is kept beside the first.
            System.Threading.Thread.Sleep(1000);
            Form.SaveScreenshot();
            Assert.Equal(2, Screenshots().Length);
        }

        [Fact]
        public void Screenshot_into_a_missing_folder_is_written_to_ErrorReport()
        {
            // Removed first so only this run's report is read; File.Delete does not throw when the
            // file is absent.
            File.Delete("ErrorReport.txt");
            // Points the private field at a subfolder that does not exist.
            Field("SaveScreenDirectory").SetValue(Form, System.IO.Path.Combine(Folder, "missing"));
            Form.SaveScreenshot();
            Assert.Contains("Exception", File.ReadAllText("ErrorReport.txt"));
        }

        [Fact]
        public void Quit_saves_the_line_size_and_removes_the_tray_icon()
        {
            Form.LineSize = 7;
            Form.quitToolStripMenuItem.PerformClick();
            Assert.Equal(7, Settings.Default.LineSize);
            Assert.Null(((NotifyIcon)Field("systemTrayIcon").GetValue(Form)).Icon);
        }

        [Fact]
        public void Toolbox_sets_mode_and_line_size_and_clears()
        {
            Toolbox Toolbox = this.Toolbox;
            Assert.Equal(Color.Red, Toolbox.selectedColorPanel.BackColor);
            // Found by text, since the mode buttons are private.
            Toolbox.Controls.OfType<Button>().First(b => b.Text == "Rectangle").PerformClick();
            Assert.Equal("Rectangle", Form.DrawingMode);
            // Setting Value raises ValueChanged, which forwards 5 to MainForm.LineSize.
            Toolbox.lineSizeNumericUpDown.Value = 5;
            Assert.Equal(5, Form.LineSize);

            Drag(300, 400, 380, 440);
            Toolbox.Controls.OfType<Button>().First(b => b.Text == "Clear").PerformClick();
            Assert.Equal(Color.Pink.ToArgb(), Pixel(300, 420));
        }

        [Fact]
        public void Text_window_opens_below_the_click_and_writes_the_text()
        {
            Form.DrawingMode = "Text";
            Mouse("OnMouseDown", MouseButtons.Left, 400, 300);
            TextToolbox Window = Application.OpenForms.OfType<TextToolbox>().Single();
            // The window is expected 10 pixels below the click.
            Assert.Equal(new Point(400, 310), Window.Location);

            Window.textBox.Text = "WWW";
            Window.okButton.PerformClick();
            // Closing a non-modal form disposes it.
            Assert.True(Window.IsDisposed);
            Assert.Null(Form.DrawText);
            // The text is anti-aliased: some pixel of it is far from the pink's green.
            Assert.Contains(Enumerable.Range(400, 20), X => Color.FromArgb(Pixel(X, 305)).G < 100);
        }

        [Fact]
        public void Options_sets_a_hotkey_that_then_fires()
        {
            // Checks the loaded default, then saves F8 with no modifier through OK.
            OnDialog<Options>(Options =>
            {
                Assert.Equal("F9", Options.startScribbleKeyTextBox.Text);
                Options.startScribbleKeyTextBox.Text = "F8";
                Options.startScribbleModifierComboBox.SelectedItem = "None";
                Options.okButton.PerformClick();
            });
            Form.optionsToolStripMenuItem.PerformClick();

            // The new key works at once and hides the visible form.
            Press(Keys.F8);
            Assert.False(Form.Visible);
        }

        [Fact]
        public void About_shows_name_and_version()
        {
            // Filled in while the dialog is open and checked after ShowDialog returns.
            string Product = null;
            OnDialog<AboutBox>(About =>
            {
                Product = About.productLabel.Text;
                About.okButton.PerformClick();
            });
            Form.aboutScribbleToolStripMenuItem.PerformClick();
            // ProductName and ProductVersion joined by one space.
            Assert.Equal("Scribble 1.0.0", Product);
        }
    }
}
