/*
 * Hosts a remote effects catalogue in a browser and downloads the files for each effect image the
 * user double-clicks. The UI thread only enqueues effect IDs into effIdList. A foreground worker
 * started at load drains that queue: it posts each ID as XML, reads back FFFile entries and
 * downloads them one by one with a WebClient into an effects folder under CommonApplicationData.
 * The worker and the WebClient callbacks coordinate through bBusy, bDownloadFail, nCurFile and
 * nTotalFile, and every status change reaches the toolbar through ControlLble. Closing aborts the
 * worker and cancels any pending download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;

namespace GetUpdate
{
    public class MainForm : Form
    {
        private IContainer components = null;
        private WebBrowser webBrowser1;
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel4;
        private ToolStripProgressBar toolStripProgressBar1;
        private string strDestEffPath;
        private Thread threadDownload;
        /// <summary>
        /// Set once a loaded page contains EffectTable.
        /// </summary>
        private bool bLoadSucces1;
        private bool bLoadSucces2;
        /// <summary>
        /// Counts the reloads triggered in webBrowser1_DocumentCompleted; capped at 2.
        /// </summary>
        private int nRefreshCount;
        /// <summary>
        /// IDs waiting for download, written on the UI thread and read by ThreadDownloadProc, so
        /// every access locks the queue itself.
        /// </summary>
        private Queue<string> effIdList = new Queue<string>();
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton toolStripButton2;
        /// <summary>
        /// Raised by the worker before each async download and cleared by
        /// webClient_DownloadFileCompleted; the worker spins on it so files download strictly one
        /// after another.
        /// </summary>
        private bool bBusy;
        private bool bDownloadFail;
        private WebClient webClient;
        /// <summary>
        /// nTotalFile is the FFFile count of the current response and nCurFile the 1-based index of
        /// the file in progress; together they drive overall progress and detect the last file.
        /// </summary>
        private int nTotalFile;
        private int nCurFile;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::GetUpdate.MainForm));
            this.webBrowser1 = new global::System.Windows.Forms.WebBrowser();
            this.toolStrip1 = new global::System.Windows.Forms.ToolStrip();
            this.toolStripLabel4 = new global::System.Windows.Forms.ToolStripLabel();
            this.toolStripProgressBar1 = new global::System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabel1 = new global::System.Windows.Forms.ToolStripLabel();
            this.toolStripButton2 = new global::System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            base.SuspendLayout();
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new global::System.Drawing.Point(-3, 0);
            this.webBrowser1.MinimumSize = new global::System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new global::System.Drawing.Size(708, 461);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = global::System.Drawing.Color.PaleGoldenrod;
            this.toolStrip1.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("toolStrip1.BackgroundImage");
            this.toolStrip1.Dock = global::System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Font = new global::System.Drawing.Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel4,
            this.toolStripProgressBar1,
            this.toolStripLabel1,
            this.toolStripButton2});
            this.toolStrip1.Location = new global::System.Drawing.Point(-10, 463);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new global::System.Drawing.Size(715, 50);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStripLabel4.AutoSize = false;
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new global::System.Drawing.Size(20, 27);
            this.toolStripProgressBar1.AutoSize = false;
            this.toolStripProgressBar1.BackColor = global::System.Drawing.Color.LemonChiffon;
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new global::System.Drawing.Size(200, 12);
            this.toolStripProgressBar1.Style = global::System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Font = new global::System.Drawing.Font("Arial", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.toolStripLabel1.ForeColor = global::System.Drawing.SystemColors.GradientActiveCaption;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new global::System.Drawing.Size(380, 47);
            this.toolStripButton2.AutoSize = false;
            this.toolStripButton2.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton2.Font = new global::System.Drawing.Font("Arial", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.toolStripButton2.ForeColor = global::System.Drawing.SystemColors.Control;
            this.toolStripButton2.Image = (global::System.Drawing.Image)resources.GetObject("toolStripButton2.Image");
            this.toolStripButton2.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new global::System.Drawing.Size(60, 30);
            this.toolStripButton2.Text = "Close";
            this.toolStripButton2.Click += new global::System.EventHandler(this.toolStripButton2_Click);
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(7f, 15f);
            base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.SystemColors.GradientInactiveCaption;
            base.ClientSize = new global::System.Drawing.Size(699, 512);
            base.Controls.Add(this.toolStrip1);
            base.Controls.Add(this.webBrowser1);
            this.Font = new global::System.Drawing.Font("Arial", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedSingle;
            base.Icon = (global::System.Drawing.Icon)resources.GetObject("$this.Icon");
            base.Margin = new global::System.Windows.Forms.Padding(3, 4, 3, 4);
            base.MaximizeBox = false;
            base.Name = "MainForm";
            this.Text = "Get Update";
            base.Load += new global::System.EventHandler(this.MainForm_Load);
            base.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            base.ResumeLayout(false);
        }

        public MainForm()
        {
            this.InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The trailing backslash lets ResolveEffectFilePath append a relative DestFile
            // directly.
            strDestEffPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\GarsaNo\\WebCam\\Effects\\";

            webBrowser1.DocumentCompleted += webBrowser1_DocumentCompleted;

            if (Program.strlcID == "0804")
            {
                webBrowser1.Navigate("http://www.webcam-cn.example/DownloadEffects.aspx");
            }
            else
            {
                webBrowser1.Navigate("http://www.webcam-vendor.example/DownloadEffects.aspx");
            }

            toolStripLabel1.Text = LangLocalize.Str2Local("Loading");
            toolStripButton2.Text = LangLocalize.Str2Local("Close");
            base.Text = LangLocalize.Str2Local("GetUpdate");
            // IsBackground false makes this a foreground thread, which keeps the process alive
            // until it is aborted by the Close button or MainForm_FormClosing.
            threadDownload = new Thread(ThreadDownloadProc);
            threadDownload.IsBackground = false;
            threadDownload.Start();
        }

        /// <summary>
        /// Each completion, reloads included, looks for EffectTable and hooks its double-click on
        /// the current document. It then reloads the same URL while nRefreshCount is below 2, so at
        /// most two reloads are triggered.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            var wbHtml = webBrowser1.Document;

            var effectTableEle = wbHtml.GetElementById("EffectTable");
            if (effectTableEle != null)
            {
                bLoadSucces1 = true;
                toolStripLabel1.Text = LangLocalize.Str2Local("DbClickToDownLoad");
                effectTableEle.DoubleClick += effectTable_DoubleClick;
            }

            if (nRefreshCount < 2)
            {
                webBrowser1.Navigate(webBrowser1.Url);
                nRefreshCount++;
            }
        }

        private void effectTable_DoubleClick(object sender, HtmlElementEventArgs eleEvt)
        {
            HtmlDocument doc = this.webBrowser1.Document;
            HtmlElement itemElement = doc.GetElementFromPoint(eleEvt.MousePosition);
            // Only IMG elements named GORFF with a non-empty id are queued, and that id becomes
            // the EffID posted later; double-clicking the same image twice queues it twice.
            if (itemElement.TagName == "IMG" && itemElement.Name == "GORFF" && itemElement.Id != "")
            {
                lock (effIdList)
                {
                    effIdList.Enqueue(itemElement.Id);
                }
            }
        }

        /// <summary>
        /// For id 12, returns the UTF-8 XML declaration followed directly by a single root element
        /// whose EffID attribute is "12".
        /// </summary>
        public static string CreateEffectFilesRequestXml(string strId)
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(xmldecl);
            XmlElement root = doc.CreateElement("GarsaNo");
            root.SetAttribute("EffID", strId);
            doc.AppendChild(root);
            return doc.InnerXml;
        }
        /// <summary>
        /// Posts the request XML as UTF-8 with a 30-second timeout. The whole response body is
        /// URL-decoded before it is returned. Any exception yields an empty string, which LoadXml
        /// in the worker then rejects, so the user sees GetEffectFail.
        /// </summary>
        public static string GetEffectFilesXMLRequest(string strId)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(CreateEffectFilesRequestXml(strId));
            HttpWebRequest httpWebRequest;
            if (Program.strlcID == "0804")
            {
                httpWebRequest = (WebRequest.Create("http://www.webcam-cn.example/DownloadEffectsXml.aspx") as HttpWebRequest);
            }
            else
            {
                httpWebRequest = (WebRequest.Create("http://www.webcam-vendor.example/DownloadEffectsXml.aspx") as HttpWebRequest);
            }
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            httpWebRequest.ContentLength = bytes.Length;
            httpWebRequest.Timeout = 30000;
            string result = "";
            try
            {
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8);
                result = HttpUtility.UrlDecode(streamReader.ReadToEnd());
                httpWebResponse.Close();
            }
            catch (Exception ex)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// Polls every 50 ms and takes one ID per pass. It shows StartDownLoad at 2% and then
        /// fetches the file list. Zero FFFile entries or any exception report GetEffectFail and
        /// move on to the next ID.
        /// </summary>
        public void ThreadDownloadProc()
        {
            while (true)
            {
                int queueCount = 0;
                lock (effIdList)
                {
                    queueCount = effIdList.Count;
                }
                if (queueCount == 0)
                {
                    Thread.Sleep(50);
                    continue;
                }

                string strId = "";
                lock (effIdList)
                {
                    strId = effIdList.Dequeue();
                }
                ControlLble(0, 100, 2, LangLocalize.Str2Local("StartDownLoad"));
                string xmlEffectFiles = GetEffectFilesXMLRequest(strId);
                try
                {
                    XmlDocument docXml = new XmlDocument();
                    docXml.LoadXml(xmlEffectFiles);
                    XmlElement ele = docXml.DocumentElement;
                    var fileNodes = ele.GetElementsByTagName("FFFile");
                    nTotalFile = fileNodes.Count;
                    if (nTotalFile == 0)
                    {
                        ControlLble(0, 100, 0, LangLocalize.Str2Local("GetEffectFail"));
                        continue;
                    }

                    nCurFile = 0;
                    // A fresh WebClient is made for each effect ID, and its events arrive
                    // asynchronously while this thread waits on bBusy.
                    webClient = new WebClient();
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                    webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);

                    foreach (XmlElement fileXmlEle in fileNodes)
                    {
                        string sourceFilePath = fileXmlEle.GetAttribute("SrcFile");
                        string saveFilePath = fileXmlEle.GetAttribute("DestFile");
                        // ResolveEffectFilePath throws for a DestFile that lies outside the
                        // effects folder. The catch below then reports GetEffectFail, and the rest
                        // of that effect's files are skipped.
                        string strPath = ResolveEffectFilePath(saveFilePath);
                        CreateFilePath(strPath);
                        nCurFile++;

                        // bBusy is raised before the start so the wait cannot pass early. The
                        // target path also serves as UserState, telling the completion handler
                        // which file to delete on failure.
                        bBusy = true;
                        webClient.DownloadFileAsync(new Uri(sourceFilePath), strPath, strPath);
                        while (bBusy)
                        {
                            Thread.Sleep(30);
                        }
                        // The first failed file stops this effect, and files already saved stay on
                        // disk.
                        if (bDownloadFail)
                        {
                            ControlLble(0, 100, 0, LangLocalize.Str2Local("GetEffectFail"));
                            break;
                        }
                    }
                    webClient.Dispose();

                    
                }
                catch (ThreadAbortException)
                {
                }
                catch(System.Exception ex)
                {
                    ControlLble(0, 100, 0, LangLocalize.Str2Local("GetEffectFail"));
                }
            }

        }

        /// <summary>
        /// Both paths are normalized and compared case-insensitively. DestFile sub\f.dat gives the
        /// base folder plus sub\f.dat. ..\f.dat resolves outside and throws, and an empty DestFile
        /// resolves to the base itself and throws because the lengths match.
        /// </summary>
        private string ResolveEffectFilePath(string saveFilePath)
        {
            string basePath = Path.GetFullPath(strDestEffPath);
            string fullPath = Path.GetFullPath(strDestEffPath + saveFilePath);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
            {
                throw new InvalidDataException("Effect file path is outside the effects folder.");
            }
            return fullPath;
        }

        /// <summary>
        /// The failure flag is written before bBusy is cleared, so the worker sees it as soon as it
        /// wakes. On success for the last file, the status returns to the double-click prompt.
        /// </summary>
        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bDownloadFail = (e.Error != null);
            if (bDownloadFail)
            {
                File.Delete((string)e.UserState);
            }
            bBusy = false;
            if (e.Error == null && nCurFile == nTotalFile)
            {
                ControlLble(0, 100, 0, LangLocalize.Str2Local("DbClickToDownLoad"));
            }
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Integer math: with 4 files, file 2 at 50% gives 100*1/4 + 50/4 = 25 + 12 = 37.
            ControlLble(0, 100, (100 * (nCurFile - 1) / nTotalFile + e.ProgressPercentage / nTotalFile), LangLocalize.Str2Local("DownLoading"));
        }

        private void BtnCancle_Click(object sender, EventArgs e)
        {
            Close();
        }

        public delegate void ControlLbleFunc(int min, int max, int val, string strtip);
        /// <summary>
        /// Called from the worker or from WebClient callbacks, it blocks in Invoke until the UI
        /// thread applies the update. val must lie within min..max or the progress bar throws.
        /// </summary>
        private void ControlLble(int min, int max, int val, string strtip)
        {
            if (this.toolStrip1.InvokeRequired)

            {
                ControlLbleFunc fc = new ControlLbleFunc(ControlLbleT);
                object[] paras = new object[] { min, max, val, strtip };
                this.toolStrip1.Invoke(fc, paras);
            }
            else
            {
                toolStripProgressBar1.Minimum = min;
                toolStripProgressBar1.Maximum = max;
                toolStripProgressBar1.Value = val;

                this.toolStripLabel1.Text = strtip;
            }
        }

        private void ControlLbleT(int min, int max, int val, string strtip)
        {
            toolStripProgressBar1.Minimum = min;
            toolStripProgressBar1.Maximum = max;
            toolStripProgressBar1.Value = val;

            this.toolStripLabel1.Text = strtip;
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Aborts the worker first; FormClosing then aborts it again and cancels any pending
            // download.
            threadDownload.Abort();
            Close();
        }

        public static void CreateFilePath(string pathFile)
        {
            string pathFolder = Directory.GetParent(pathFile).FullName;
            CreateFolderPath(pathFolder);
        }
        /// <summary>
        /// Creates missing ancestors first through recursion. If only the Effects folder exists,
        /// Effects\a\b gets a created and then b.
        /// </summary>
        public static void CreateFolderPath(string pathFolder)
        {
            DirectoryInfo di = new DirectoryInfo(pathFolder);
            if (!di.Exists)
            {
                //嵌套子目录
                CreateFolderPath(di.Parent.FullName);
                //创建目录
                di.Create();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            threadDownload.Abort();
            if (webClient != null)
            {
                // Progress is unhooked before CancelAsync so no further progress updates reach the
                // toolbar. The completed handler stays attached and still runs for the
                // cancellation.
                webClient.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                webClient.CancelAsync();
            }
        }

        private void toolStripButton1_Click_1(object sender, EventArgs e)
        {

        }

    }
}
