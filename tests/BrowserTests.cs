/*
 * xUnit tests that drive the program's forms, whose WebBrowser controls load pages from the local
 * vendor server with its data in ServerTests.ServerData. They cover the tray's news strip or
 * free-licence prompt, chosen by the number in ShowNews.txt; the About box closing from its page's
 * exit element; and an effect's files downloaded after a double-click on its picture. Tests that
 * change ShowNews.txt put back "15", the value the first tray test also writes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GetUpdate.Tests
{
    /// <summary>Tests of the windows whose pages come through the stand-in browser engine from the vendor-server stand-in.</summary>
    public class BrowserTests
    {
        static void SetShowNews(string value)
        {
            File.WriteAllText(Path.Combine(ServerTests.ServerData, "ShowNews.txt"), value);
        }

        static TrayForm StartTray()
        {
            TrayForm tray = new TrayForm();
            tray.Show();
            WebBrowser browser = UI.Get<WebBrowser>(tray, "webBrowser1");
            // Waits until the news page is parsed; DoEvents then lets the form handle the messages
            // queued by that load before anything is asserted.
            Assert.True(UI.WaitFor(() => browser.Document != null && browser.Document.GetElementById("ShowNews") != null));
            Application.DoEvents();
            return tray;
        }

        static void StopTray(TrayForm tray)
        {
            // Hiding the notify icon before disposing keeps the icon from lingering in the tray
            // after the test.
            UI.Get<NotifyIcon>(tray, "notifyIcon1").Visible = false;
            tray.Dispose();
        }

        [Fact]
        public void NewsOfTenSecondsOrMoreShowsTheStripUntilItsTimeIsUp()
        {
            SetShowNews("15");
            DateTime started = DateTime.Now; // before the strip's timer starts, so a slow start can't make it look early
            TrayForm tray = StartTray();
            try
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                // On a 1920x1040 working area the strip is x 1920-640-96=1184, y 1040-31=1009, 640
                // wide and 25 high.
                Assert.Equal(new Rectangle(area.Width - area.Width / 3 - area.Width / 20, area.Height - 31, area.Width / 3, 25), tray.Bounds);
                Assert.True(UI.WaitFor(() => !tray.Visible, 60));
                // 14 rather than 15 allows for timer rounding; the high end leaves room for a slow
                // machine.
                Assert.InRange((DateTime.Now - started).TotalSeconds, 14, 45); // wide: a busy machine is slow
            }
            finally
            {
                StopTray(tray);
            }
        }

        [Fact]
        public void NewsBelowTenShowsThePromptAndBelowOneNothing()
        {
            try
            {
                SetShowNews("5");
                TrayForm tray = StartTray();
                Form prompt = Application.OpenForms.OfType<GetFreeLicense>().Single();
                Assert.Equal(new Point(5000, 5000), tray.Location); // no strip
                prompt.Close();
                StopTray(tray);

                SetShowNews("0");
                tray = StartTray();
                Assert.Empty(Application.OpenForms.OfType<GetFreeLicense>());
                Assert.Equal(new Point(5000, 5000), tray.Location);
                StopTray(tray);
            }
            finally
            {
                // Restores the value the other tray test expects, even when an assertion above
                // failed.
                SetShowNews("15");
            }
        }

        [Fact]
        public void AboutPageIsShownAndItsExitElementClosesTheBox()
        {
            AboutmeForm about = new AboutmeForm();
            about.Show();
            WebBrowser browser = UI.Get<WebBrowser>(about, "webBrowser1");
            Assert.True(UI.WaitFor(() => browser.Visible));
            // The assertion that follows has no wait, so the box must be disposed within the click
            // handling itself.
            browser.Document.GetElementById("ExitElement").RaiseEvent("onclick");
            Assert.True(about.IsDisposed);
        }

        [Fact]
        public void DoubleClickOnAnEffectPictureDownloadsItsFiles()
        {
            string effects = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNo/WebCam/Effects");
            string file = Path.Combine(effects, "1001/Sepia.cef");
            // Deleting the file first makes the byte comparison below prove a fresh download.
            File.Delete(file);
            MainForm form = new MainForm();
            WebBrowser browser = UI.Get<WebBrowser>(form, "webBrowser1");
            int loads = 0;
            browser.DocumentCompleted += (s, e) => loads++;
            form.Show();
            try
            {
                Assert.True(UI.WaitFor(() => loads == 3)); // the page, then the two reloads the window asks for
                Assert.Equal(LangLocalize.Str2Local("DbClickToDownLoad"), UI.Get<ToolStripLabel>(form, "toolStripLabel1").Text);
                Assert.Contains(LangLocalize.Str2Local("DbClickToDownLoad"), UI.Download(form, () => browser.Document.GetElementById("1001").RaiseEvent("ondblclick")));
                Assert.Equal(File.ReadAllBytes(Path.Combine(ServerTests.ServerData, "effects/1001/Sepia.cef")), File.ReadAllBytes(file));
            }
            finally
            {
                UI.Close(form);
                // Removes the whole Effects folder, including any other effect files there, so
                // each run starts without downloaded effects.
                Directory.Delete(effects, true);
            }
        }
    }
}
