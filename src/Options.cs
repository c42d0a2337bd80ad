/*
 * Settings dialog for three hotkeys, a screenshot folder and a stamp image. The constructor copies
 * Properties.Settings.Default into the controls, and the two browse buttons fill the path boxes.
 * OK writes every control back and saves. Cancel changes nothing, because settings are written
 * only in okButton_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scribble
{
    public class Options : Form
    {
        internal CheckBox enableHotkeysCheckBox;
        private Label startScribbleLabel;
        internal TextBox startScribbleKeyTextBox;
        internal ComboBox startScribbleModifierComboBox;
        private Label clearScreenLabel;
        internal TextBox clearScreenKeyTextBox;
        internal ComboBox clearScreenModifierComboBox;
        private Label saveScreenLabel;
        internal TextBox saveScreenKeyTextBox;
        internal ComboBox saveScreenModifierComboBox;
        private Label saveScreenDirectoryLabel;
        internal TextBox saveScreenDirectoryTextBox;
        private Button saveScreenDirectoryButton;
        private Label stampImagePathLabel;
        internal TextBox stampImagePathTextBox;
        private Button stampImagePathButton;
        internal Button okButton;
        private Button cancelButton;
        private FolderBrowserDialog folderBrowserDialog;
        private OpenFileDialog openFileDialog;

        public MainForm MainForm;

        public Options()
        {
            InitializeComponent();

            // Each new Options reads the settings as they are now, so closing with Cancel and
            // reopening shows the stored values again.
            Properties.Settings Settings = Properties.Settings.Default;
            enableHotkeysCheckBox.Checked = Settings.EnableHotkeys;
            startScribbleKeyTextBox.Text = Settings.HotkeyStartScribble;
            // Selection matches the stored string against the four modifier names in the list, and
            // the defaults "Control" and "None" are among them.
            startScribbleModifierComboBox.SelectedItem = Settings.HotkeyModifierStartScribble;
            clearScreenKeyTextBox.Text = Settings.HotkeyClearScreen;
            clearScreenModifierComboBox.SelectedItem = Settings.HotkeyModifierClearScreen;
            saveScreenKeyTextBox.Text = Settings.HotkeySaveScreen;
            saveScreenModifierComboBox.SelectedItem = Settings.HotkeyModifierSaveScreen;
            saveScreenDirectoryTextBox.Text = Settings.SaveScreenDirectory;
            stampImagePathTextBox.Text = Settings.StampImagePath;
        }

        private void InitializeComponent()
        {
            this.enableHotkeysCheckBox = new CheckBox();
            this.startScribbleLabel = new Label();
            this.startScribbleKeyTextBox = new TextBox();
            this.startScribbleModifierComboBox = new ComboBox();
            this.clearScreenLabel = new Label();
            this.clearScreenKeyTextBox = new TextBox();
            this.clearScreenModifierComboBox = new ComboBox();
            this.saveScreenLabel = new Label();
            this.saveScreenKeyTextBox = new TextBox();
            this.saveScreenModifierComboBox = new ComboBox();
            this.saveScreenDirectoryLabel = new Label();
            this.saveScreenDirectoryTextBox = new TextBox();
            this.saveScreenDirectoryButton = new Button();
            this.stampImagePathLabel = new Label();
            this.stampImagePathTextBox = new TextBox();
            this.stampImagePathButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // Hotkeys: a key name (spaces allowed, as in "Print Screen") and the modifier, named as
            // ModifierKeys.ToString() names it.
            // 
            object[] Modifiers = { "None", "Control", "Shift", "Alt" };
            this.enableHotkeysCheckBox.Text = "Enable hotkeys";
            this.enableHotkeysCheckBox.SetBounds(8, 8, 200, 24);
            this.startScribbleLabel.Text = "Start/stop scribbling";
            this.startScribbleLabel.SetBounds(8, 40, 140, 20);
            this.startScribbleKeyTextBox.SetBounds(150, 40, 120, 20);
            this.startScribbleModifierComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.startScribbleModifierComboBox.Items.AddRange(Modifiers);
            this.startScribbleModifierComboBox.SetBounds(276, 40, 100, 20);
            this.clearScreenLabel.Text = "Clear the screen";
            this.clearScreenLabel.SetBounds(8, 68, 140, 20);
            this.clearScreenKeyTextBox.SetBounds(150, 68, 120, 20);
            this.clearScreenModifierComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.clearScreenModifierComboBox.Items.AddRange(Modifiers);
            this.clearScreenModifierComboBox.SetBounds(276, 68, 100, 20);
            this.saveScreenLabel.Text = "Save a screenshot";
            this.saveScreenLabel.SetBounds(8, 96, 140, 20);
            this.saveScreenKeyTextBox.SetBounds(150, 96, 120, 20);
            this.saveScreenModifierComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.saveScreenModifierComboBox.Items.AddRange(Modifiers);
            this.saveScreenModifierComboBox.SetBounds(276, 96, 100, 20);
            // 
            // Screenshot folder and stamp image, each with a button that browses for it
            // 
            this.saveScreenDirectoryLabel.Text = "Screenshot folder";
            this.saveScreenDirectoryLabel.SetBounds(8, 132, 140, 20);
            this.saveScreenDirectoryTextBox.SetBounds(150, 132, 190, 20);
            this.saveScreenDirectoryButton.Text = "...";
            this.saveScreenDirectoryButton.SetBounds(346, 130, 30, 24);
            this.saveScreenDirectoryButton.Click += new EventHandler(this.saveScreenDirectoryButton_Click);
            this.stampImagePathLabel.Text = "Stamp image";
            this.stampImagePathLabel.SetBounds(8, 160, 140, 20);
            this.stampImagePathTextBox.SetBounds(150, 160, 190, 20);
            this.stampImagePathButton.Text = "...";
            this.stampImagePathButton.SetBounds(346, 158, 30, 24);
            this.stampImagePathButton.Click += new EventHandler(this.stampImagePathButton_Click);
            this.openFileDialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif|All files|*.*";
            // 
            // okButton and cancelButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Text = "OK";
            this.okButton.SetBounds(216, 196, 76, 24);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.SetBounds(300, 196, 76, 24);
            // 
            // Options
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(384, 228);
            this.Controls.AddRange(new Control[] {
            this.enableHotkeysCheckBox,
            this.startScribbleLabel,
            this.startScribbleKeyTextBox,
            this.startScribbleModifierComboBox,
            this.clearScreenLabel,
            this.clearScreenKeyTextBox,
            this.clearScreenModifierComboBox,
            this.saveScreenLabel,
            this.saveScreenKeyTextBox,
            this.saveScreenModifierComboBox,
            this.saveScreenDirectoryLabel,
            this.saveScreenDirectoryTextBox,
            this.saveScreenDirectoryButton,
            this.stampImagePathLabel,
            this.stampImagePathTextBox,
            this.stampImagePathButton,
            this.okButton,
            this.cancelButton});
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Scribble Options";
            this.ResumeLayout(false);
        }

        private void saveScreenDirectoryButton_Click(object sender, EventArgs e)
        {
            // Seeded with the current text so the browser opens there; the box changes only when
            // the user confirms.
            folderBrowserDialog.SelectedPath = saveScreenDirectoryTextBox.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                saveScreenDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void stampImagePathButton_Click(object sender, EventArgs e)
        {
            // Cancel leaves the previous path in place.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                stampImagePathTextBox.Text = openFileDialog.FileName;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Runs from the button's Click before the OK DialogResult closes the form. Key names
            // are stored exactly as typed, with no check against the names the hook reports, such
            // as "F8".
            Properties.Settings Settings = Properties.Settings.Default;
            Settings.EnableHotkeys = enableHotkeysCheckBox.Checked;
            Settings.HotkeyStartScribble = startScribbleKeyTextBox.Text;
            Settings.HotkeyModifierStartScribble = (string)startScribbleModifierComboBox.SelectedItem;
            Settings.HotkeyClearScreen = clearScreenKeyTextBox.Text;
            Settings.HotkeyModifierClearScreen = (string)clearScreenModifierComboBox.SelectedItem;
            Settings.HotkeySaveScreen = saveScreenKeyTextBox.Text;
            Settings.HotkeyModifierSaveScreen = (string)saveScreenModifierComboBox.SelectedItem;
            Settings.SaveScreenDirectory = saveScreenDirectoryTextBox.Text;
            Settings.StampImagePath = stampImagePathTextBox.Text;
            // Save writes these user-scoped values to disk; without it they would last only as
            // long as the process.
            Settings.Save();
        }
    }
}
