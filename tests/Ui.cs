using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GalvoNor.Tests
{
    /// <summary>How every test class drives the forms: menus, controls, waits and message boxes.</summary>
    internal static class Ui
    {
        internal static ToolStripMenuItem Menu(MainForm mainForm, string name)
        {
            return (ToolStripMenuItem)mainForm.MainMenuStrip.Items[name];
        }

        /// <summary>Chooses the language of tag (en-US, zh-TW, ...) from MainForm's language menu.</summary>
        internal static void ChooseLanguage(MainForm mainForm, string tag)
        {
            Menu(mainForm, "menuLanguage").DropDownItems.Cast<ToolStripItem>().First(i => (string)i.Tag == tag).PerformClick();
        }

        /// <summary>Shows mainForm and opens a form from its function menu, as the program does.</summary>
        internal static T Open<T>(MainForm mainForm, string menuItem) where T : Form
        {
            mainForm.Show();
            Menu(mainForm, "menuFunction").DropDownItems[menuItem].PerformClick();
            return mainForm.MdiChildren.OfType<T>().Single();
        }

        internal static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Lets the UI thread run (timers, the background poll) until condition holds or the time is up; returns condition.</summary>
        internal static bool Pump(Func<bool> condition, int milliseconds = 20000)
        {
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < milliseconds && !condition();)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return condition();
        }

        /// <summary>
        /// Runs action while a timer answers each message box with result (and picks path in a
        /// file dialog, fileDialog or one the action opens); then waits up to wait ms for a box
        /// that the poll opens later. Returns the texts of the message boxes.
        /// </summary>
        internal static List<string> Answering(DialogResult result, Action action, FileDialog fileDialog = null, string path = null, int wait = 0)
        {
            List<string> texts = new List<string>();
            const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (open.GetType().Name == "MessageBoxForm" && open.Visible)
                        {
                            texts.Add((string)open.GetType().GetField("msgbox_text", field).GetValue(open));
                            open.DialogResult = result;
                        }
                        // A file dialog that the action makes itself is found by its form.
                        if (path != null && open.Visible && open.GetType().GetField("owner", field)?.GetValue(open) is FileDialog shown)
                            fileDialog = shown;
                    }
                    // Mono's file dialog: its file name box and its open / save button.
                    if (fileDialog != null && ((Form)typeof(FileDialog).GetField("form", field).GetValue(fileDialog)).Visible)
                    {
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", field).GetValue(fileDialog)).Text = path;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", field).GetValue(fileDialog)).PerformClick();
                    }
                };
                // Mono's dialog opens in ~/Desktop, and on a machine without one it answers Save with an error.
                if (fileDialog != null)
                    fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(path);
                timer.Start();
                action();
                Pump(() => texts.Count > 0, wait);
            }
            return texts;
        }
    }
}
