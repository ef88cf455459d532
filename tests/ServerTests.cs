/*
 * Runs the Get Update window's download thread against a server whose data folder is named by
 * VENDOR_DATA, and sends a licence request to a server that refuses it. Downloads start when an
 * effect id is enqueued into the form's private effIdList under a lock on that queue. Results are
 * judged from the texts the status label showed and from the files left under Effects. Each
 * download test removes Effects in finally. symlink from libc makes a server-side file that cannot
 * be read, so a failing download can be tested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace GetUpdate.Tests
{
    /// <summary>Tests that reach the vendor-server stand-in that run-tests.sh starts.</summary>
    public class ServerTests
    {
        /// <summary>
        /// Downloaded effects land here, and the files are compared byte for byte with the server's
        /// copies.
        /// </summary>
        static readonly string Effects = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNo/WebCam/Effects");
        /// <summary>
        /// This is null when the variable is unset, and then every Path.Combine with it throws.
        /// </summary>
        internal static readonly string ServerData = Environment.GetEnvironmentVariable("VENDOR_DATA");

        [DllImport("libc")]
        static extern int symlink(string target, string linkPath);

        static List<string> Download(MainForm form, string id)
        {
            // Locking the queue object matches the lock UI.Download takes when it checks the
            // queue's Count.
            Queue<string> queue = UI.Get<Queue<string>>(form, "effIdList");
            return UI.Download(form, () => { lock (queue) queue.Enqueue(id); });
        }

        [Fact]
        public void GetUpdateThreadDownloadsEachFileOfAnEffect()
        {
            // Clearing old downloads means the comparisons and File.Exists checks see only this
            // run's files.
            if (Directory.Exists(Effects)) Directory.Delete(Effects, true);
            MainForm form = new MainForm();
            form.Show();
            UI.Get<WebBrowser>(form, "webBrowser1").Stop(); // the effects page plays no part here
            try
            {
                // Effect 1002 has two files, one in a subfolder; both must arrive and match the
                // server bytes exactly.
                Assert.Contains(LangLocalize.Str2Local("DbClickToDownLoad"), Download(form, "1002"));
                foreach (string file in new[] { "Frame.cef", "Textures/border.pgm" })
                {
                    Assert.Equal(File.ReadAllBytes(Path.Combine(ServerData, "effects/1002/" + file)), File.ReadAllBytes(Path.Combine(Effects, "1002/" + file)));
                }

                Assert.Contains(LangLocalize.Str2Local("GetEffectFail"), Download(form, "NoSuchEffect"));

                // The server names the files of ".." as "..\ShowNews.txt" and so on: outside the folder.
                Assert.Contains(LangLocalize.Str2Local("GetEffectFail"), Download(form, ".."));
                // Effects/../ShowNews.txt would sit in the folder that holds Effects, so nothing
                // may appear there.
                Assert.False(File.Exists(Path.Combine(Effects, "../ShowNews.txt")));

                // A file that the server can't send (a broken link in its data): the download fails and leaves no file.
                Directory.CreateDirectory(Path.Combine(ServerData, "effects/1003"));
                // symlink returns 0 on success. The target "gone" does not exist, so reading
                // Broken.cef on the server fails.
                Assert.Equal(0, symlink("gone", Path.Combine(ServerData, "effects/1003/Broken.cef")));
                List<string> shown = Download(form, "1003");
                Assert.Contains(LangLocalize.Str2Local("GetEffectFail"), shown);
                // A failed file must not also produce the success text.
                Assert.DoesNotContain(LangLocalize.Str2Local("DbClickToDownLoad"), shown);
                Assert.False(File.Exists(Path.Combine(Effects, "1003/Broken.cef")));
            }
            finally
            {
                // Close joins the download thread, so it has ended before the server data and
                // Effects are deleted.
                UI.Close(form);
                if (Directory.Exists(Path.Combine(ServerData, "effects/1003"))) Directory.Delete(Path.Combine(ServerData, "effects/1003"), true);
                Directory.Delete(Effects, true);
            }
        }

        [Fact]
        public void ClosingTheWindowDuringADownloadCancelsItAndKeepsNoPartOfTheFile()
        {
            string big = Path.Combine(ServerData, "effects/1004/Big.cef");
            Directory.CreateDirectory(Path.GetDirectoryName(big));
            // SetLength makes a 200000000-byte file without writing data. The file is large enough
            // that the download is still running when the window closes.
            using (FileStream stream = File.Create(big)) stream.SetLength(200000000);
            string file = Path.Combine(Effects, "1004/Big.cef");
            MainForm form = new MainForm();
            form.Show();
            UI.Get<WebBrowser>(form, "webBrowser1").Stop();
            try
            {
                Queue<string> queue = UI.Get<Queue<string>>(form, "effIdList");
                lock (queue) queue.Enqueue("1004");
                // The test waits for the first bytes on disk, so the close lands in the middle of
                // the transfer.
                Assert.True(UI.WaitFor(() => File.Exists(file) && new FileInfo(file).Length > 0));
                UI.Close(form);
                // The cancelled download's file goes; one that ended before the window closed is whole.
                Assert.True(UI.WaitFor(() => !File.Exists(file) || new FileInfo(file).Length == 200000000));
                UI.WaitFor(() => false, 2); // a handler still running on the closed window would end the run here
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(big), true);
                if (Directory.Exists(Effects)) Directory.Delete(Effects, true);
            }
        }

        [Fact]
        public void LicenceServerRefusesAndNoLicenceIsStored()
        {
            // The fresh state folder means any license-* file found afterwards could only come
            // from this request.
            string state = UI.NewStateDir();
            // The server refuses the request, so GetLicenseXMLRequest returns false.
            Assert.False(RegSwForm.GetLicenseXMLRequest(RegSwForm.CreateGetLicenseRequestXml()));
            Assert.Empty(Directory.GetFiles(state, "license-*"));
        }
    }
}
