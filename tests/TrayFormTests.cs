/*
 * Exercises the tray window's menu against the native state folder. The state field's initializer
 * gives each test a new folder through UI.NewStateDir, because xUnit builds a new class instance
 * per test. Small files there such as vdevice, splitter and source hold what the menu reads and
 * sets. A dialog opened by a click is answered through UI.OnNextForm, which is armed before the
 * click because the click blocks inside the dialog's modal loop. Each test disposes its form, and
 * tests never run in parallel.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GetUpdate.Tests
{
    public class TrayFormTests
    {
        /// <summary>
        /// The initializer runs before any test body, so GARSANO_STATE points at the new folder
        /// before a TrayForm is built.
        /// </summary>
        string state = UI.NewStateDir();

        [Fact]
        public void LoadReadsMenuTextsAndChecksFromTheNativeState()
        {
            // "1" in vdevice should show as a checked Add virtual webcam item, and "0" in splitter
            // as an unchecked Enable more cam item.
            File.WriteAllText(Path.Combine(state, "vdevice"), "1");
            File.WriteAllText(Path.Combine(state, "splitter"), "0");
            using (TrayForm tray = new TrayForm())
            {
                tray.Show();
                UI.Get<WebBrowser>(tray, "webBrowser1").Stop(); // the news strip has tests of its own
                Application.DoEvents();
                Assert.Equal("Exit", UI.Get<ToolStripMenuItem>(tray, "exitToolStripMenuItem").Text);
                Assert.Equal("Webcam device", UI.Get<ToolStripMenuItem>(tray, "physicalWebcamToolStripMenuItem").Text);
                Assert.True(UI.Get<ToolStripMenuItem>(tray, "addVirtualWebcamToolStripMenuItem").Checked);
                Assert.False(UI.Get<ToolStripMenuItem>(tray, "enableMoreCamToolStripMenuItem").Checked);
                // Hiding the notify icon before disposal takes it off the tray.
                UI.Get<NotifyIcon>(tray, "notifyIcon1").Visible = false;
            }
        }

        [Fact]
        public void StreamSourceKeepsOneCheckAndSetsTheNativeSource()
        {
            TrayForm tray = new TrayForm();
            ToolStripMenuItem device = UI.Get<ToolStripMenuItem>(tray, "physicalWebcamToolStripMenuItem");
            ToolStripMenuItem image = UI.Get<ToolStripMenuItem>(tray, "imageFileToolStripMenuItem");
            ToolStripMenuItem video = UI.Get<ToolStripMenuItem>(tray, "videoFileToolStripMenuItem");
            // The picture path is a file beside the application, so the Open dialog accepts the
            // typed name.
            string picture = Path.Combine(Application.StartupPath, "LogoError.jpg");

            // Cancel keeps the old source.
            UI.OnNextForm(dialog => ((Button)AllControls(dialog).First(c => c.Text == "Cancel")).PerformClick());
            // The click opens a modal dialog; the timer presses Cancel inside its loop, and only
            // then does PerformClick return.
            video.PerformClick();
            Assert.Equal(new[] { true, false, false }, new[] { device.Checked, image.Checked, video.Checked });

            // The file dialog: a name typed and Open pressed.
            UI.OnNextForm(dialog =>
            {
                Control[] controls = AllControls(dialog).ToArray();
                // Of the dialog's combo boxes, only the editable DropDown one takes the typed file
                // name.
                controls.First(c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).Text = picture;
                ((Button)controls.First(c => c.Text == "Open")).PerformClick();
            });
            image.PerformClick();
            Assert.Equal(new[] { false, true, false }, new[] { device.Checked, image.Checked, video.Checked });
            // The source file holds the kind and the path, here "1" followed by the picture path;
            // the device source is written as "0".
            Assert.Equal("1 " + picture, File.ReadAllText(Path.Combine(state, "source")).Trim());

            device.PerformClick();
            Assert.Equal(new[] { true, false, false }, new[] { device.Checked, image.Checked, video.Checked });
            Assert.Equal("0", File.ReadAllText(Path.Combine(state, "source")).Trim());
            tray.Dispose();
        }

        /// <summary>
        /// The walk is depth-first with each parent before its children, so controls nested at any
        /// depth inside panels are found.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }

        [Fact]
        public void EnableMoreCamTogglesTheSplitterAndShowsTheStateReadBack()
        {
            TrayForm tray = new TrayForm();
            ToolStripMenuItem item = UI.Get<ToolStripMenuItem>(tray, "enableMoreCamToolStripMenuItem");
            // Each click flips the check, and _ff7x00r reads back the matching value: 0 after the
            // first click, 1 after the second.
            item.PerformClick();
            Assert.False(item.Checked);
            Assert.Equal(0, TrayForm._ff7x00r());
            item.PerformClick();
            Assert.True(item.Checked);
            Assert.Equal(1, TrayForm._ff7x00r());
            tray.Dispose();
        }

        [Fact]
        public void AddVirtualWebcamAddsThenRemovesTheDevice()
        {
            TrayForm tray = new TrayForm();
            ToolStripMenuItem item = UI.Get<ToolStripMenuItem>(tray, "addVirtualWebcamToolStripMenuItem");
            item.PerformClick();
            Assert.True(item.Checked);
            // IsGorVirtualDeviceExist gives 1 while the device exists and 0 once the second click
            // has removed it.
            Assert.Equal(1, TrayForm.IsGorVirtualDeviceExist());
            item.PerformClick();
            Assert.False(item.Checked);
            Assert.Equal(0, TrayForm.IsGorVirtualDeviceExist());
            tray.Dispose();
        }

        [Fact]
        public void SettingsAreRefusedWhileUnregistered()
        {
            // With no settings file, both items start checked from the default of on.
            UI.WithoutSettings(() =>
            {
                TrayForm tray = new TrayForm();
                foreach (string name in new[] { "showNewsTodayToolStripMenuItem", "showTrayIconToolStripMenuItem" })
                {
                    string message = null;
                    // The refusal comes as a message box; its title is captured and the box closed
                    // so that the click returns.
                    UI.OnNextForm(box => { message = box.Text; box.Close(); });
                    UI.Click(tray, name);
                    Assert.Equal("Setting MoreCam Splitter", message);
                    // A refused setting keeps its check, and no settings file may be written for
                    // either item.
                    Assert.True(UI.Get<ToolStripMenuItem>(tray, name).Checked);
                }
                Assert.False(File.Exists(UI.SettingFile));
                tray.Dispose();
            });
        }
    }
}
