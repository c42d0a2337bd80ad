/*
 * Creates the shared keyboard hook before MainForm, then runs the message loop until MainForm
 * closes.
 */
using System;
using System.Windows.Forms;

namespace Scribble
{
    public static class Program
    {
        public static KeyboardHook KeyboardHook;

        [STAThread]
        static void Main()
        {
            KeyboardHook = new KeyboardHook();
            Application.Run(new MainForm());
        }
    }
}
