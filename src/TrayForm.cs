/*
 * Runs a hidden, top-most, borderless form whose tray icon and context menu control a webcam
 * splitter through native DLL calls, and whose embedded browser shows a scrolling news strip. On
 * load the form reads device states from the DLLs, fills in the menu checks and localized texts,
 * starts loading the news page and relaunches its own executable with "-UR". When the page
 * finishes loading, a numeric "ShowNews" value read from it decides whether the strip appears
 * above the taskbar, a GetFreeLicense form opens, or nothing happens. A one-shot timer or the
 * close button later hides the strip and blanks the browser, and a left click on the tray icon
 * shows it again, reloading the page first if it was blanked. The other menu actions change DLL or
 * Program settings and then read the resulting state back into their checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace GetUpdate
{
    public partial class TrayForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container that the designer passes to notifyIcon1 and contextMenuStrip1, so Dispose
        /// releases both together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem setStreamSourceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableMoreCamToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addVirtualWebcamToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem physicalWebcamToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem videoFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem aboutGarsaNoToolStripMenuItem;

        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.Button buttonClose;

        private System.Windows.Forms.ToolStripMenuItem showNewsTodayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registerNowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showTrayIconToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// Native entry points; each returns an int, and the code treats any non-zero result as
        /// "on" or "exists". The name is used as it stands.
        /// </summary>
        [DllImport("MxKsProxy.dll")]
        public static extern int _ff7x00k(int bEnable);

        [DllImport("MxKsProxy.dll")]
        public static extern int _ff7x00r();

        [DllImport("GarsanoMLL.dll")]
        public static extern int SetSourceDevice();

        /// <summary>
        /// type receives a MediaSourceType value cast to int, and mediaFile receives the path
        /// picked in an OpenFileDialog.
        /// </summary>
        [DllImport("GarsanoMLL.dll")]
        public static extern int SetSourceMedia(int type, string mediaFile);

        [DllImport("GarsanoMLL.dll")]
        public static extern int IsGorVirtualDeviceExist();

        public TrayForm()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// The designer already places the form minimized at (5000, 5000) with no taskbar button;
        /// this handler also hides it, so nothing is visible until a news handler shows the strip.
        /// </summary>
        private void TrayForm_Load(object sender, EventArgs e)
        {
            bool bVirtualCamOrNot;
            bool bMoreDeviceOrNot;

            bVirtualCamOrNot = (IsGorVirtualDeviceExist() != 0);
            bMoreDeviceOrNot = (_ff7x00r() != 0);

            this.Visible = false;

            string strURL = "";
            if (Program.strlcID == "0804")
            {
                strURL = "http://news.vendor-b.example/Scroll-TOP-NEWS.aspx";
            }
            else
            {
                strURL = "http://news.vendor-a.example/Scroll-TOP-NEWS.aspx";
            }

            // The handler is attached before Navigate so the first DocumentCompleted is not
            // missed. It stays attached until notifyIcon1_MouseClick swaps it for
            // webBrowser1_NewsReloaded.
            webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_NewsLoaded);    
            webBrowser1.Navigate(strURL);

            // Both checks mirror what the DLLs report, not a stored setting, so the menu starts
            // out matching the real device state.
            addVirtualWebcamToolStripMenuItem.Checked = bVirtualCamOrNot;
            enableMoreCamToolStripMenuItem.Checked = bMoreDeviceOrNot;

            showNewsTodayToolStripMenuItem.Checked = Program.getSettingVal("SHWNSTD");// ShowNewsToday
            showTrayIconToolStripMenuItem.Checked = Program.getSettingVal("SHWTRCN");// ShowTrayIcon

            exitToolStripMenuItem.Text = LangLocalize.Str2Local("ExitTray");
            aboutGarsaNoToolStripMenuItem.Text = LangLocalize.Str2Local("About");
            helpToolStripMenuItem.Text = LangLocalize.Str2Local("Help");
            registerNowToolStripMenuItem.Text = LangLocalize.Str2Local("RegNow");
            showTrayIconToolStripMenuItem.Text = LangLocalize.Str2Local("Showtryicon");
            showNewsTodayToolStripMenuItem.Text = LangLocalize.Str2Local("Showtopnewstoday");
            addVirtualWebcamToolStripMenuItem.Text = LangLocalize.Str2Local("AddVCAM");
            enableMoreCamToolStripMenuItem.Text = LangLocalize.Str2Local("EnableMorcam");
            setStreamSourceToolStripMenuItem.Text = LangLocalize.Str2Local("SetSource");
            physicalWebcamToolStripMenuItem.Text = LangLocalize.Str2Local("SrcWebcamDev");
            imageFileToolStripMenuItem.Text = LangLocalize.Str2Local("SrcImage");
            videoFileToolStripMenuItem.Text = LangLocalize.Str2Local("SrcVideo");
            
            // Starts a second copy of this executable with "-UR" through the shell. Close only
            // releases this Process object and leaves the child running. A Win32Exception from a
            // failed launch is swallowed, so the tray still loads.
            Process myProcess = new Process();
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
            myProcess.StartInfo.FileName = Application.ExecutablePath;
            myProcess.StartInfo.Arguments = "-UR";
            try
            {
                myProcess.Start();
                myProcess.Close();
            }
            catch(Win32Exception)
            {
                //ignore..
            }
        }

        /// <summary>
        /// Reads the "value" attribute of the element with id strID as an int. It returns -1 if the
        /// element is missing, the attribute is null or empty, or parsing fails. A null Document
        /// raises an exception here that is caught the same way. Example: value="15" gives 15,
        /// while value="abc" or an about:blank page gives -1.
        /// </summary>
        int GetEleValue(string strID)
        {
            try
            {
                HtmlElement he = webBrowser1.Document.GetElementById(strID);
                if (he == null)
                {
                    return -1;
                }

                string strValue = he.GetAttribute("value");
                if ((strValue == null) || (strValue == ""))
                {
                    return -1;
                }
                return int.Parse(strValue);
            }
            catch (Exception)
            {
            }
            return -1;
        }

        /// <summary>
        /// Handles the first completed load. Registered users who have turned off SHWNSTD never see
        /// anything, but unregistered users are always checked against the page's ShowNews value.
        /// </summary>
        private void webBrowser1_NewsLoaded(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            int nTimeOut, scrX, scrY, scrW, scrH;
            Rectangle rcWorkArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            if (Program.registeredVer && (!Program.getSettingVal("SHWNSTD")))// ShowNewsToday
            {
                return;
            }

            // Below 1 nothing is shown. From 1 to 9 a GetFreeLicense form is shown instead of the
            // strip. From 10 up the strip is shown and closes itself after that many seconds.
            nTimeOut = GetEleValue("ShowNews");
            if (nTimeOut < 1)
            {
                return;
            }

            if (nTimeOut < 10)
            {
                GetFreeLicense fp = new GetFreeLicense();
                fp.Show();
                return;
            }

            // Example on a 1920×1040 working area: the width becomes 640, scrX = 1920 − 640 − 96 =
            // 1184, scrY = 1040 − 31 = 1009, and the close button sits at x = 616, flush with the
            // right edge of the strip. Only the width and height of the working area are used, not
            // its origin.
            scrW = rcWorkArea.Width;
            scrH = rcWorkArea.Height;
            this.Width = scrW / 3;
            this.Height = 25;
            scrX = scrW - (scrW / 3) - (scrW / 20);
            scrY = scrH - 25 - 6;
            
            this.Location = new Point(scrX, scrY);
            buttonClose.Location = new Point((scrW / 3) - 24, 0);
            this.Visible = true;
            TopMost = true;
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            // The interval is in milliseconds, so a ShowNews of 15 gives 15000. With AutoReset
            // false the timer fires once. Elapsed runs on a thread-pool thread, which is why
            // HideNewsStrip checks InvokeRequired.
            System.Timers.Timer AutoTimer = new System.Timers.Timer(nTimeOut * 1000);
            AutoTimer.Elapsed += new ElapsedEventHandler(timerAutoClose_Tick);
            AutoTimer.AutoReset = false;
            AutoTimer.Enabled = true;
        }

        private void timerAutoClose_Tick(Object source, ElapsedEventArgs e)
        {
            HideNewsStrip();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyIcon1.Visible = false;// Mono does not dispose the icon of the hidden form on exit
            Application.Exit();
        }
    
        /// <summary>
        /// Attached only by notifyIcon1_MouseClick after the page was blanked. It uses the same
        /// registration check and layout as webBrowser1_NewsLoaded.
        /// </summary>
        private void webBrowser1_NewsReloaded(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            int nTimeOut, scrX, scrY,scrW,scrH;
            Rectangle rcWorkArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            if (Program.registeredVer && (!Program.getSettingVal("SHWNSTD")))// ShowNewsToday
            {
                return;
            }

            // After a reload, a value from 1 to 9 also returns here instead of opening
            // GetFreeLicense.
            nTimeOut = GetEleValue("ShowNews");
            // Unlike webBrowser1_NewsLoaded, this never shows GetFreeLicense and starts no
            // auto-close timer, so the strip stays until the close button is pressed.
            if (nTimeOut < 10)
            {
                return;
            }

            scrW = rcWorkArea.Width;
            scrH = rcWorkArea.Height;
            this.Width = scrW / 3;
            this.Height = 25;
            scrX = scrW - (scrW / 3) - (scrW / 20);
            scrY = scrH - 25 - 6;
           
          this.Location = new Point(scrX, scrY);
          buttonClose.Location = new Point((scrW / 3) - 24, 0);
            this.Visible = true;
            TopMost = true;
            WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        /// <summary>
        /// Only the left button is handled here. The right button is left to the ContextMenuStrip
        /// attached in the designer.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                int nTimeOut;
                // Any value other than -1, including 0 to 9, falls through and shows the strip at
                // once with no auto-close timer.
                nTimeOut = GetEleValue("ShowNews");
                // After the strip is closed the browser holds about:blank, so "ShowNews" is not
                // found and this branch reloads the page. The strip is then shown from
                // webBrowser1_NewsReloaded once loading completes.
                if (nTimeOut == (-1))
                {
                    string strURL = "";
                    if (Program.strlcID == "0804")
                    {
                        strURL = "http://news.vendor-b.example/Scroll-TOP-NEWS.aspx";
                    }
                    else
                    {
                        strURL = "http://news.vendor-a.example/Scroll-TOP-NEWS.aspx";
                    }
                    // Removing both handlers before adding one means exactly one handler runs on
                    // the reload, even after repeated clicks, because removing a delegate that is
                    // not attached does nothing. Removing webBrowser1_NewsLoaded also keeps the
                    // timer and GetFreeLicense path from running again.
                    webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_NewsLoaded);
                    webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_NewsReloaded);
                    webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_NewsReloaded);
                    webBrowser1.Navigate(strURL);
                    return;
                }

                int scrX, scrY, scrW, scrH;
                Rectangle rcWorkArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

                scrW = rcWorkArea.Width;
                scrH = rcWorkArea.Height;
                this.Width = scrW / 3;
                this.Height = 25;
                scrX = scrW - (scrW / 3) - (scrW / 20);
                scrY = scrH - 25 - 6;
                
                this.Location = new Point(scrX, scrY);
                buttonClose.Location = new Point((scrW / 3) - 24, 0);
                this.Visible = true;
                TopMost = true;
                WindowState = System.Windows.Forms.FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Hides the strip and relaunches this executable with "-SET", using the same
        /// silent-failure launch pattern as TrayForm_Load.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {                
                this.Visible = false;
                Process myProcess = new Process();
                myProcess.StartInfo.UseShellExecute = true;
                myProcess.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                myProcess.StartInfo.FileName = Application.ExecutablePath;
                myProcess.StartInfo.Arguments = "-SET";
                try
                {
                    myProcess.Start();
                    myProcess.Close();
                }
                catch(Win32Exception)
                {
                    //ignore..
                }
            }
        }

        /// <summary>
        /// Relaunches this executable with "-ABOUT". A launch failure is swallowed.
        /// </summary>
        private void aboutGarsaNoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process myProcess = new Process();
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
            myProcess.StartInfo.FileName = Application.ExecutablePath;
            myProcess.StartInfo.Arguments = "-ABOUT";
            try
            {
                myProcess.Start();
                myProcess.Close();
            }
            catch(Win32Exception)
            {
                //ignore..
            }
        }

        private void notifyIcon1_BalloonTipShown(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Navigating to about:blank makes later GetEleValue("ShowNews") calls return -1, which is
        /// what makes the next tray click reload the page. The blank page's own DocumentCompleted
        /// reaches whichever news handler is attached, finds no ShowNews, and returns without
        /// showing anything.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            webBrowser1.Stop();
            webBrowser1.Navigate("about:blank");
            
        }

        /// <summary>
        /// Signature used to marshal HideNewsStripT onto the UI thread through Control.Invoke.
        /// </summary>
        public delegate void HideNewsStripFunc();

        /// <summary>
        /// Called from the timer thread. If a different thread calls it, Invoke runs HideNewsStripT
        /// on the UI thread and waits for it, so the form and browser are only changed on the
        /// thread that owns them.
        /// </summary>
        private void HideNewsStrip()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new HideNewsStripFunc(this.HideNewsStripT));
                return;
            }

            this.Visible = false;
            webBrowser1.Stop();
            webBrowser1.Navigate("about:blank");
        }

        /// <summary>
        /// This is the UI-thread half of HideNewsStrip and does the same hide, stop and blank steps.
        /// </summary>
        private void HideNewsStripT()
        {
            this.Visible = false;
            webBrowser1.Stop();
            webBrowser1.Navigate("about:blank");
        }

        /// <summary>
        /// The three source items act as radio buttons, so exactly one stays checked. The checks
        /// are set before the DLL call and not read back from it.
        /// </summary>
        private void physicalWebcamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            physicalWebcamToolStripMenuItem.Checked = true;
            imageFileToolStripMenuItem.Checked = false;
            videoFileToolStripMenuItem.Checked = false;
            SetSourceDevice();
        }

        /// <summary>
        /// If the dialog is cancelled, both the checks and the current source stay unchanged.
        /// </summary>
        private void imageFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Image Files (*.jpg;*.png;*.gif;*.bmp)|*.jpg;*.png;*.gif;*.bmp" +
                        "|Jpeg Files (*.jpg)|*.jpg" +
                        "|gif Files (*.gif)|*.gif" +
                        "|png Files (*.png)|*.png" +
                        "|bmp Files (*.bmp)|*.bmp" +
                         "||";
            
            DialogResult result = ofd.ShowDialog();

            if (result != DialogResult.OK)
                return;

            physicalWebcamToolStripMenuItem.Checked = false;
            imageFileToolStripMenuItem.Checked = true;
            videoFileToolStripMenuItem.Checked = false;
            SetSourceMedia((int)MediaSourceType.IMAGE,ofd.FileName);
        }

        /// <summary>
        /// Same flow as the image case, but with video filters and MediaSourceType.VIDEO.
        /// </summary>
        private void videoFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Video Files (*.avi;*.wmv;*.asf;)|*.avi;*.wmv;*.asf" +
                        "|avi Files (*.avi)|*.avi" +
                        "|wmv Files (*.wmv)|*.wmv" +
                        "|asf Files (*.asf)|*.asf" +
                         "||";

            DialogResult result = ofd.ShowDialog();

            if (result != DialogResult.OK)
                return;

            physicalWebcamToolStripMenuItem.Checked = false;
            imageFileToolStripMenuItem.Checked = false;
            videoFileToolStripMenuItem.Checked = true;
            SetSourceMedia((int)MediaSourceType.VIDEO, ofd.FileName);
        }

        /// <summary>
        /// The check is flipped first so it can pick the argument, 1 to enable and 0 to disable. It
        /// is then overwritten with the state read back from _ff7x00r, so if the change did not
        /// take effect the check reverts.
        /// </summary>
        private void enableMoreCamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool bMoreDeviceOrNot;

            enableMoreCamToolStripMenuItem.Checked = !enableMoreCamToolStripMenuItem.Checked;

            if (enableMoreCamToolStripMenuItem.Checked)
            {
                _ff7x00k(1);
            }
            else
            {
                _ff7x00k(0);
            }


            bMoreDeviceOrNot = (_ff7x00r() != 0);
            enableMoreCamToolStripMenuItem.Checked = bMoreDeviceOrNot;
        }
        
        /// <summary>
        /// The click does not toggle Checked by itself, so the current check picks the action:
        /// checked removes the device and unchecked adds it. The check is then reset from
        /// IsGorVirtualDeviceExist, so it reflects the real outcome.
        /// </summary>
        private void addVirtualWebcamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool bVirtualCamOrNot;

            if (addVirtualWebcamToolStripMenuItem.Checked)
            {
                Program.RunRmvDevice();
            }
            else
            {
                Program.RunAddDevice();
            }

            bVirtualCamOrNot = (IsGorVirtualDeviceExist() != 0);
            addVirtualWebcamToolStripMenuItem.Checked = bVirtualCamOrNot;
        }

        /// <summary>
        /// Only registered versions may change SHWNSTD. Otherwise a message is shown and the
        /// setting is left alone. The new value is the inverse of the current check, and it is read
        /// back afterwards so the check matches what was stored.
        /// </summary>
        private void showNewsTodayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.registeredVer)
            {
                MessageBox.Show("Unregister version can not set the item", 
                    "Setting MoreCam Splitter", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);
                return;
            }
            Program.setSettingVal("SHWNSTD", !showNewsTodayToolStripMenuItem.Checked);
            showNewsTodayToolStripMenuItem.Checked = Program.getSettingVal("SHWNSTD");
        }

        /// <summary>
        /// Relaunches this executable with "-R". A launch failure is swallowed.
        /// </summary>
        private void registerNowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process myProcess = new Process();
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
            myProcess.StartInfo.FileName = Application.ExecutablePath;
            myProcess.StartInfo.Arguments = "-R";
            try
            {
                myProcess.Start();
                myProcess.Close();
            }
            catch(Win32Exception)
            {
                //ignore..
            }
        }

        /// <summary>
        /// Same registration gate and write-then-read-back pattern as
        /// showNewsTodayToolStripMenuItem_Click, applied to SHWTRCN.
        /// </summary>
        private void showTrayIconToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Program.registeredVer)
            {
                MessageBox.Show("Unregister version can not set the item",
                    "Setting MoreCam Splitter",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            Program.setSettingVal("SHWTRCN", !showTrayIconToolStripMenuItem.Checked);
            showTrayIconToolStripMenuItem.Checked = Program.getSettingVal("SHWTRCN");
        }

        /// <summary>
        /// The default help page is replaced only when Program.strlcID is "0804". Process.Start
        /// hands the address to the shell's default handler.
        /// </summary>
        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strURL = "http://www.vendor-a.example/help/Webcam-splitter/help.html";
            if (Program.strlcID == "0804")
            {
                strURL = "http://www.vendor-b.example/help/Webcam-splitter/help.html";
            }

            try
            {
                System.Diagnostics.Process.Start(strURL);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // A Win32Exception is reported only for this single error code and silently
                // ignored otherwise. Any other exception type is always shown.
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }
        #region Dispose
        /// <summary>
        /// Disposing components also disposes the tray icon and context menu that were registered
        /// with it in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
