using System;
using System.IO;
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
                about.Show();
                Assert.Equal("ExampleSoft Webcam Software V1.0.0 Unregistered", UI.Get<ToolStripLabel>(about, "toolStripLabel1").Text);
            }
        }

        [Fact]
        public void LicenseRequestListsTheCoreAndEachUnlicensedEffectModule()
        {
            string effects = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Effects");
            Directory.CreateDirectory(Path.Combine(effects, "Faces"));
            File.WriteAllText(Path.Combine(effects, "Faces/Mask.cef"), "CEF 7 3 0123456789ABCDEF0123456789ABCDEF\nbody");
            File.WriteAllText(Path.Combine(effects, "Faces/readme.txt"), "CEF 8 1 0123456789ABCDEF0123456789ABCDEF\n");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(RegSwForm.CreateGetLicenseRequestXml());
                XmlElement root = doc.DocumentElement;
                Assert.Equal(Program.strMachinCode, root.GetAttribute("TXMCODE"));
                Assert.Equal("1002", root.GetAttribute("TXPCODE"));
                XmlNodeList modules = root.GetElementsByTagName("Module");
                Assert.Equal(2, modules.Count);
                Assert.Equal("1000", ((XmlElement)modules[0]).GetAttribute("id"));
                XmlElement effect = (XmlElement)modules[1];
                Assert.Equal("1007", effect.GetAttribute("id"));
                Assert.Equal("3", effect.GetAttribute("ModuleVer"));
                Assert.Equal("0123456789ABCDEF0123456789ABCDEF", effect.GetAttribute("TXFCODE"));
                Assert.False(RegSwForm.IsAllModuleActivate());
            }
            finally
            {
                Directory.Delete(effects, true);
            }
        }
    }
}
