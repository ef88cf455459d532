using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GetUpdate.Tests
{
    static class UI
    {
        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Click(object form, string item)
        {
            Get<ToolStripMenuItem>(form, item).PerformClick();
        }

        /// <summary>Runs act on the next form that opens (a modal dialog), from this thread's message
        /// loop. The timer goes on ticking until the form has gone, which wakes the modal loop.</summary>
        public static void OnNextForm(Action<Form> act)
        {
            int count = Application.OpenForms.Count;
            bool done = false;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                if (Application.OpenForms.Count <= count)
                {
                    if (done) timer.Stop();
                    return;
                }
                if (done) return;
                done = true;
                act(Application.OpenForms[Application.OpenForms.Count - 1]);
            };
            timer.Start();
        }

        /// <summary>Pumps this thread's messages until done() holds or the seconds given (20 unless said) have passed.</summary>
        public static bool WaitFor(Func<bool> done, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>Runs start, which gives a Get Update window an effect to download, then pumps messages
        /// until the window's download thread is idle again: nothing queued, no file downloading and the
        /// label has shown the text that ends a download. Returns every text the label showed. The
        /// progress texts come from thread-pool threads in no fixed order, so one may land after the final
        /// text; a second more of messages lets it land, and lets the thread leave its download loop.</summary>
        public static List<string> Download(MainForm form, Action start)
        {
            ToolStripLabel label = Get<ToolStripLabel>(form, "toolStripLabel1");
            Queue<string> queue = Get<Queue<string>>(form, "effIdList");
            List<string> shown = new List<string>();
            EventHandler record = (s, e) => shown.Add(label.Text);
            label.TextChanged += record;
            start();
            WaitFor(() =>
            {
                lock (queue)
                {
                    return queue.Count == 0 && !Get<bool>(form, "bBusy")
                        && (shown.Contains(LangLocalize.Str2Local("DbClickToDownLoad")) || shown.Contains(LangLocalize.Str2Local("GetEffectFail")));
                }
            });
            DateTime settled = DateTime.Now.AddSeconds(1);
            WaitFor(() => DateTime.Now > settled);
            label.TextChanged -= record;
            return shown;
        }

        /// <summary>Closes a Get Update window (which aborts its download thread) and waits until that thread has ended.</summary>
        public static void Close(MainForm form)
        {
            form.Close();
            Assert.True(Get<System.Threading.Thread>(form, "threadDownload").Join(20000));
        }

        /// <summary>The native stand-ins keep their state in $GARSANO_STATE; each test gets a new folder.</summary>
        public static string NewStateDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garsano-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GARSANO_STATE", dir);
            return dir;
        }

        public static string SettingFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNo/WebCam/MxWebCam.xml"); }
        }

        /// <summary>Runs body with no settings file, then puts back the one that was there.</summary>
        public static void WithoutSettings(Action body)
        {
            string saved = File.Exists(SettingFile) ? File.ReadAllText(SettingFile) : null;
            File.Delete(SettingFile);
            try { body(); }
            finally
            {
                File.Delete(SettingFile);
                if (saved != null) File.WriteAllText(SettingFile, saved);
            }
        }
    }
}
