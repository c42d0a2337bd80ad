using System.Configuration;

namespace Scribble.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SaveScreenDirectory
        {
            get { return (string)this["SaveScreenDirectory"]; }
            set { this["SaveScreenDirectory"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Freeform")]
        public string DrawingMode
        {
            get { return (string)this["DrawingMode"]; }
            set { this["DrawingMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int LineSize
        {
            get { return (int)this["LineSize"]; }
            set { this["LineSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Red")]
        public global::System.Drawing.Color LineColor
        {
            get { return (global::System.Drawing.Color)this["LineColor"]; }
            set { this["LineColor"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string StampImagePath
        {
            get { return (string)this["StampImagePath"]; }
            set { this["StampImagePath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool EnableHotkeys
        {
            get { return (bool)this["EnableHotkeys"]; }
            set { this["EnableHotkeys"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("F9")]
        public string HotkeyStartScribble
        {
            get { return (string)this["HotkeyStartScribble"]; }
            set { this["HotkeyStartScribble"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control")]
        public string HotkeyModifierStartScribble
        {
            get { return (string)this["HotkeyModifierStartScribble"]; }
            set { this["HotkeyModifierStartScribble"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("F10")]
        public string HotkeyClearScreen
        {
            get { return (string)this["HotkeyClearScreen"]; }
            set { this["HotkeyClearScreen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Control")]
        public string HotkeyModifierClearScreen
        {
            get { return (string)this["HotkeyModifierClearScreen"]; }
            set { this["HotkeyModifierClearScreen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Print Screen")]
        public string HotkeySaveScreen
        {
            get { return (string)this["HotkeySaveScreen"]; }
            set { this["HotkeySaveScreen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("None")]
        public string HotkeyModifierSaveScreen
        {
            get { return (string)this["HotkeyModifierSaveScreen"]; }
            set { this["HotkeyModifierSaveScreen"] = value; }
        }
    }
}
