/*
 * Helpers for UI tests that open the main window, read and call its members by reflection, and
 * answer the dialogs it opens. Answering polls the open forms on a timer while a test action runs;
 * ChooseFile can serve as its answer callback for file dialogs. Init runs before any test so every
 * run gets its own settings directory, and test parallelization is off because all tests share
 * Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DownloadTool;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DownloadTool.Tests
{
    /// <summary>
    /// Drives the program as a user does: the main window, its buttons and the dialogs they open
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// A new GUID per run keeps separate test runs from sharing the same directory.
        /// </summary>
        public static readonly string TempDir = Path.Combine(Path.GetTempPath(), "DownloadTool.Tests." + Guid.NewGuid().ToString("N"));

        /// <summary>Keeps the settings of the runs under test apart from the user's, before any test touches Config</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(TempDir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TempDir);
        }

        public static MainForm Open()
        {
            // The forms are copied into a list first because closing a form removes it from
            // OpenForms during the loop.
            foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                f.Close();
            MainForm main = new MainForm();
            main.Show();
            Application.DoEvents();
            return main;
        }

        static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms)
                yield return f;
        }

        public static T Get<T>(object o, string name)
        {
            // Private and public instance fields are both searched, so tests can reach
            // designer-generated controls.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        public static void Click(object o, string button)
        {
            Get<ToolStripItem>(o, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Types a file name into a file dialog and presses its Open/Save button, as a user does
        /// </summary>
        public static DialogResult ChooseFile(Form dialog, string path)
        {
            foreach (Control c in All(dialog))
            {
                // A combo box is picked either by its name, or as a drop-down combo box sitting
                // directly on the dialog.
                if (c is ComboBox && c.Name == "fileNameComboBox" || c is ComboBox && c.Parent == dialog && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                    c.Text = path;
            }
            foreach (Control c in All(dialog))
            {
                // The "&" mnemonic markers are stripped so that a caption such as "&Open" still
                // matches.
                if (c is Button && (c.Text.Replace("&", "") == "Open" || c.Text.Replace("&", "") == "Save"))
                    ((Button)c).PerformClick();
            }
            // Returning None means Answering leaves the dialog's DialogResult unset.
            return DialogResult.None;
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Walks depth-first, yielding each control before its children.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                    yield return child;
            }
        }

        /// <summary>
        /// Answers each dialog or message box that opens while action runs (from its second sighting on, until it closes),
        /// and returns what they said
        /// </summary>
        public static List<string> Answering(Func<Form, DialogResult> answer, Action action)
        {
            List<string> seen = new List<string>();
            List<Form> settled = new List<Form>();
            // This is the Windows Forms timer, so ticks only run while action pumps messages, for
            // example inside a modal dialog's loop.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f is MainForm || !f.Visible)
                        continue;
                    FieldInfo message = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // The form's hash code keeps two dialogs with the same caption apart. A form
                    // whose message text changes between ticks adds a second entry.
                    string text = f.GetHashCode() + " " + (message == null ? "" : message.GetValue(f) + " ") + f.Text;
                    if (!seen.Contains(text))
                        seen.Add(text);
                    // On its first sighting a form is only recorded. It is answered from the next
                    // tick on, which is 50 ms later at the earliest.
                    if (!settled.Contains(f))
                    {
                        settled.Add(f);
                        continue;
                    }
                    DialogResult r = answer(f);
                    if (r != DialogResult.None)
                        f.DialogResult = r;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The attribute is matched by its full name, so this declaration is what lets Init run as a
    /// module initializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
