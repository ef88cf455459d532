/*
 * Drives the about box and the licence-request builder through their real forms and static
 * methods, reading private controls by field name with UI.Get. The register test replays a mouse
 * move, down and up over the button on its ToolStrip, so the strip's own click path runs instead
 * of PerformClick. It then pumps messages until the box is disposed. The licence test builds a
 * temporary Effects folder beside the test binaries and parses the request XML. The finally block
 * removes that folder whatever the asserts do.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace GetUpdate.Tests
{
    public class FormTests
    {
        [Fact]
        public void AboutBoxShowsProductVersionAndRegistration()
        {
            using (AboutmeForm about = new AboutmeForm())
            {
                // The box is shown before the label is read, so its Load handlers have already set
                // the label text.
                about.Show();
                Assert.Equal("ExampleSoft Webcam Software V1.0.0 Unregistered", UI.Get<ToolStripLabel>(about, "toolStripLabel1").Text);
            }
        }

        [Fact]
        public void RegisterNowRunsItsClickThenClosesTheBox()
        {
            AboutmeForm about = new AboutmeForm();
            about.Show();
            ToolStrip strip = UI.Get<ToolStrip>(about, "toolStrip1");
            ToolStripItem register = UI.Get<ToolStripButton>(about, "toolStripButtonReg");
            bool clicked = false;
            // Click handlers run in the order they were added, so this flag is set only after the
            // form's own handler has returned without throwing.
            register.Click += (s, e) => clicked = true; // after the handler that starts -R
            Rectangle bounds = register.Bounds;
            // The pointer goes to the button's centre by integer division. For example, bounds X
            // 40 and width 60 give x 70.
            MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0);
            foreach (string step in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
            {
                // These ToolStrip methods are protected, so reflection calls them. Move, down and
                // up in this order over the same point make the strip raise Click on the item
                // under the pointer.
                typeof(ToolStrip).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(strip, new object[] { mouse });
            }
            // WaitFor pumps messages for up to 20 seconds, so a close started by the handler can
            // finish.
            Assert.True(UI.WaitFor(() => about.IsDisposed));
            Assert.True(clicked);
        }

        [Fact]
        public void LicenseRequestListsTheCoreAndEachUnlicensedEffectModule()
        {
            string effects = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Effects");
            Directory.CreateDirectory(Path.Combine(effects, "Faces"));
            File.WriteAllText(Path.Combine(effects, "Faces/Mask.cef"), "CEF 7 3 0123456789ABCDEF0123456789ABCDEF\nbody");
            // The readme has the same header layout as Mask.cef but is not a .cef file.
            File.WriteAllText(Path.Combine(effects, "Faces/readme.txt"), "CEF 8 1 0123456789ABCDEF0123456789ABCDEF\n");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(RegSwForm.CreateGetLicenseRequestXml());
                XmlElement root = doc.DocumentElement;
                Assert.Equal(Program.strMachinCode, root.GetAttribute("TXMCODE"));
                Assert.Equal("1002", root.GetAttribute("TXPCODE"));
                XmlNodeList modules = root.GetElementsByTagName("Module");
                // The two modules are the core entry and Mask.cef; readme.txt is not listed.
                Assert.Equal(2, modules.Count);
                Assert.Equal("1000", ((XmlElement)modules[0]).GetAttribute("id"));
                XmlElement effect = (XmlElement)modules[1];
                // The header's first number, 7, appears as id 1007. The second field, 3, becomes
                // ModuleVer, and the 32-character third field becomes TXFCODE.
                Assert.Equal("1007", effect.GetAttribute("id"));
                Assert.Equal("3", effect.GetAttribute("ModuleVer"));
                Assert.Equal("0123456789ABCDEF0123456789ABCDEF", effect.GetAttribute("TXFCODE"));
                // An unlicensed module is present, so not all modules count as activated.
                Assert.False(RegSwForm.IsAllModuleActivate());
            }
            finally
            {
                // The recursive delete removes Faces and both files even after a failed assert.
                Directory.Delete(effects, true);
            }
        }
    }
}
