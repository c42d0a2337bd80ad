// Stand-in for the global Windows keyboard hook, which Linux lacks. It hears keys only through the
// program's own message loop, so only while a Scribble window has focus, and lets every message through.
using System;
using System.Windows.Forms;

namespace Scribble
{
    public class KeyboardHook : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        public delegate void KeyInterceptedEventHandler(KeyboardHookEventArgs e);
        public event KeyInterceptedEventHandler KeyIntercepted;

        public KeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && KeyIntercepted != null)
            {
                KeyIntercepted(new KeyboardHookEventArgs(((Keys)m.WParam.ToInt32()).ToString()));
            }
            return false;
        }

        public class KeyboardHookEventArgs : EventArgs
        {
            public string KeyName { get; private set; }

            public KeyboardHookEventArgs(string KeyName)
            {
                this.KeyName = KeyName;
            }
        }
    }
}
