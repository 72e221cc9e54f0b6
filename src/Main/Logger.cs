/*
 * Appends timestamped lines to a log file beside the settings file when Config.useLog is on; write
 * errors are ignored. SendMessage delivers a window message in-process by calling the target
 * control's protected WndProc through reflection. MsgBox forwards directly to MessageBox.Show.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DownloadTool
{
    /// <summary>
    /// Log of the device communication (when Config.useLog is on) and messages to the main window
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// WM_USER (0x0400) plus 0x100, a message number in the application-defined range.
        /// </summary>
        public const int WM_CH_VERS = 0x0400 + 0x100;

        public static readonly string FileName = Path.Combine(Path.GetDirectoryName(Config.FileName), "DownloadTool.log");

        public static void toLog(string format, params object[] args)
        {
            if (!Config.Instance.useLog)
                return;
            try
            {
                // Without args the format is written as is, so text containing braces cannot make
                // string.Format throw.
                string text = args.Length > 0 ? string.Format(format, args) : format;
                File.AppendAllText(FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hands a message to the window procedure of the control that owns hWnd, as user32 SendMessage does
        /// </summary>
        public static void SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            // FromHandle returns null for handles not owned by a control in this process, and such
            // messages are dropped silently.
            Control c = Control.FromHandle(hWnd);
            if (c == null)
                return;
            Message m = Message.Create(hWnd, msg, (IntPtr)wParam, (IntPtr)lParam);
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { m });
        }
    }

    public static class MsgBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
