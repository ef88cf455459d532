using System;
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

        /// <summary>Pumps this thread's messages until done() holds or 20 s have passed.</summary>
        public static bool WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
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
