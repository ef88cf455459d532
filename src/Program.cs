/*
 * Picks a window or a silent licence action from the first command-line argument, and otherwise
 * shows the tray form. It also holds helpers shared with the forms: on/off settings kept as
 * attributes of the MxWebCam.xml root in the common application data folder, random codes, and
 * runs of the device installer. The static fields are set when the class is first used, so the
 * licence check, machine code and random code stay fixed for the whole run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace GetUpdate
{
    public static class Program
    {
        private static Random rnd = new Random();
        private const string RandomCodeChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// The licence check of this program's own module file: nonzero from the native check means
        /// licensed.
        /// </summary>
        public static bool registeredVer = (RegSwForm.__ffY11d(Application.ExecutablePath) != 0);
        /// <summary>
        /// LCID as four uppercase hex digits: English (US), 1033, becomes "0409", the form Lang.xml
        /// uses for its IDs.
        /// </summary>
        public static string strlcID = CultureInfo.CurrentUICulture.LCID.ToString("X4");
        public static string strProductId = "1002";
        /// <summary>
        /// Sixteen bytes from the native call come back as 32 hex digits with BitConverter's dashes
        /// removed; bytes 1A-2B-... become "1A2B...".
        /// </summary>
        public static string strMachinCode = GetMachineCode();
        public static string strRndCode = CreateRandomCode(10);

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Upper-casing makes the switch case-insensitive, so "-r" and "-R" both open
            // registration. With no argument strArg is "", which falls through to the last branch.
            string strArg = (args.Length > 0) ? args[0].ToUpper() : "";
            if (strArg == "-R")
            {
                Application.Run(new RegSwForm());
            }
            else if (strArg == "-ABOUT")
            {
                Application.Run(new AboutmeForm());
            }
            else if (strArg == "-SET")
            {
                Application.Run(new MainForm());
            }
            else if (strArg == "-UR")
            {
                // Silent licence update: ask the licence server for the modules not yet licensed.
                if (!RegSwForm.IsAllModuleActivate() && RegSwForm.GetLicenseXMLRequest(RegSwForm.CreateGetLicenseRequestXml()))
                {
                    RegSwForm.NotifService();
                }
            }
            else if (!registeredVer || getSettingVal("SHWTRCN"))// ShowTrayIcon
            {
                Application.Run(new TrayForm());
            }
        }

        private static string GetMachineCode()
        {
            byte[] buffer = new byte[16];
            RegSwForm._ff7x018(buffer, 16);
            return BitConverter.ToString(buffer).Replace("-", "");
        }

        public static string CreateRandomCode(int codeCount)
        {
            char[] code = new char[codeCount];
            // Random is not safe for concurrent use, so the shared instance is locked while the
            // characters are drawn.
            lock (rnd)
            {
                for (int i = 0; i < codeCount; i++)
                {
                    // rnd.Next(36) gives 0 to 35, a valid index into the 36 characters, so
                    // codeCount 10 yields ten letters or digits.
                    code[i] = RandomCodeChars[rnd.Next(RandomCodeChars.Length)];
                }
            }
            return new string(code);
        }

        private static string SettingFilePath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\GarsaNo\\WebCam\\MxWebCam.xml";
        }

        /// <summary>
        /// A setting is an attribute of the root element of MxWebCam.xml; "0" is off, anything
        /// else or no value at all is on.
        /// </summary>
        public static bool getSettingVal(string strName)
        {
            // A missing settings file, bad XML or a document with no root element all end in the
            // catch and read as on, so every setting defaults to true.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(SettingFilePath());
                return xmlDoc.DocumentElement.GetAttribute(strName) != "0";
            }
            catch (Exception)
            {
            }
            return true;
        }

        public static void setSettingVal(string strName, bool bValue)
        {
            string strPath = SettingFilePath();
            XmlDocument xmlDoc = new XmlDocument();
            // Loading the existing file keeps the other settings' attributes; a new file gets a
            // root element named MxWebCam.
            if (File.Exists(strPath))
            {
                xmlDoc.Load(strPath);
            }
            else
            {
                MainForm.CreateFilePath(strPath);
                xmlDoc.AppendChild(xmlDoc.CreateElement("MxWebCam"));
            }
            // Values are written as "1" or "0", so getSettingVal reads back false exactly when
            // false was stored.
            xmlDoc.DocumentElement.SetAttribute(strName, bValue ? "1" : "0");
            xmlDoc.Save(strPath);
        }

        public static void RunAddDevice()
        {
            RunDeviceInstaller("-i");
        }

        public static void RunRmvDevice()
        {
            RunDeviceInstaller("-u");
        }

        /// <summary>
        /// Starts the virtual-device installer beside this executable and waits until it has
        /// added or removed the device.
        /// </summary>
        private static void RunDeviceInstaller(string strArgs)
        {
            Process myProcess = new Process();
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.WorkingDirectory = Application.StartupPath;
            myProcess.StartInfo.FileName = Path.Combine(Application.StartupPath, "GorVDevInst");
            myProcess.StartInfo.Arguments = strArgs;
            // If the installer can't be started, e.g. its file is missing, Start throws
            // Win32Exception and the call returns having done nothing.
            try
            {
                myProcess.Start();
                // Blocks the calling thread until the installer exits.
                myProcess.WaitForExit();
                myProcess.Close();
            }
            catch (Win32Exception)
            {
                //ignore..
            }
        }
    }
}
