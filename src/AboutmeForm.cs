/*
 * Shows a borderless, always-on-top about window. Its version line comes from LorreRel.xml and the
 * registration flag, and it shows a local fallback logo. A remote page covers that logo only after
 * it loads and proves to carry a known marker element. Clicking the logo, the close button or
 * either tool strip closes the window, as do a key press on the form or in the browser and the
 * page's ExitElement. The register button instead starts this same executable again with -R.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

namespace GetUpdate
{
	public class AboutmeForm : Form
	{
		[DllImport("GarsanoMLL.dll")]
		public static extern int __ffY11d(string strModuleFile);
		private IContainer components = null;
		private ToolStrip toolStrip1;
		private ToolStripLabel Copyright;
		private ToolStrip toolStrip2;
		private ToolStripLabel toolStripLabel1;
		private Button button1;
		private WebBrowser webBrowser1;
		private PictureBox pictureBox1;
		private ToolStripButton toolStripButtonReg;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
        /// <summary>
        /// The browser and the logo share the same 385x227 area at the top, with toolStrip2 and
        /// then toolStrip1 stacked below. Because webBrowser1 is added to Controls before
        /// pictureBox1, it sits in front of the logo whenever it is visible.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::GetUpdate.AboutmeForm));
            this.toolStrip1 = new global::System.Windows.Forms.ToolStrip();
            this.Copyright = new global::System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonReg = new global::System.Windows.Forms.ToolStripButton();
            this.toolStrip2 = new global::System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new global::System.Windows.Forms.ToolStripLabel();
            this.button1 = new global::System.Windows.Forms.Button();
            this.webBrowser1 = new global::System.Windows.Forms.WebBrowser();
            this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            base.SuspendLayout();
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("toolStrip1.BackgroundImage");
            this.toolStrip1.Dock = global::System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Font = new global::System.Drawing.Font("Microsoft YaHei", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.toolStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.Copyright,
            this.toolStripButtonReg});
            this.toolStrip1.Location = new global::System.Drawing.Point(-6, 254);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new global::System.Drawing.Size(416, 31);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.ItemClicked += new global::System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
            this.Copyright.AutoSize = false;
            this.Copyright.Font = new global::System.Drawing.Font("Microsoft YaHei", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.Copyright.ForeColor = global::System.Drawing.SystemColors.ControlLight;
            this.Copyright.Name = "Copyright";
            this.Copyright.Size = new global::System.Drawing.Size(250, 42);
            this.Copyright.Text = "Copyright (C) ExampleSoft,Inc. 2011";
            this.Copyright.Click += new global::System.EventHandler(this.Copyright_Click);
            this.toolStripButtonReg.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonReg.ForeColor = global::System.Drawing.Color.Gold;
            this.toolStripButtonReg.Image = (global::System.Drawing.Image)resources.GetObject("toolStripButtonReg.Image");
            this.toolStripButtonReg.ImageTransparentColor = global::System.Drawing.Color.Magenta;
            this.toolStripButtonReg.Name = "toolStripButtonReg";
            this.toolStripButtonReg.Size = new global::System.Drawing.Size(126, 28);
            this.toolStripButtonReg.Text = "$3 Register Now!";
            this.toolStripButtonReg.Click += new global::System.EventHandler(this.toolStripButtonReg_Click_1);
            this.toolStrip2.AutoSize = false;
            this.toolStrip2.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("toolStrip2.BackgroundImage");
            this.toolStrip2.Dock = global::System.Windows.Forms.DockStyle.None;
            this.toolStrip2.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            this.toolStrip2.Location = new global::System.Drawing.Point(-11, 230);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new global::System.Drawing.Size(421, 32);
            this.toolStrip2.TabIndex = 3;
            this.toolStrip2.Text = "toolStrip2";
            this.toolStrip2.ItemClicked += new global::System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip2_ItemClicked);
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Font = new global::System.Drawing.Font("Microsoft YaHei", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.toolStripLabel1.ForeColor = global::System.Drawing.SystemColors.ControlLight;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new global::System.Drawing.Size(390, 27);
            this.toolStripLabel1.Text = "ExampleSoft Webcam Software";
            this.button1.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("button1.BackgroundImage");
            this.button1.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.button1.ForeColor = global::System.Drawing.SystemColors.ControlLightLight;
            this.button1.Location = new global::System.Drawing.Point(360, 0);
            this.button1.Name = "button1";
            this.button1.Size = new global::System.Drawing.Size(26, 26);
            this.button1.TabIndex = 4;
            this.button1.Text = "X";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new global::System.EventHandler(this.button1_Click);
            this.webBrowser1.Location = new global::System.Drawing.Point(-1, 0);
            this.webBrowser1.MinimumSize = new global::System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new global::System.Drawing.Size(385, 227);
            this.webBrowser1.TabIndex = 5;
            this.webBrowser1.PreviewKeyDown += new global::System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowser1_PreviewKeyDown);
            this.pictureBox1.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("pictureBox1.BackgroundImage");
            this.pictureBox1.InitialImage = (global::System.Drawing.Image)resources.GetObject("pictureBox1.InitialImage");
            this.pictureBox1.Location = new global::System.Drawing.Point(-1, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new global::System.Drawing.Size(385, 227);
            this.pictureBox1.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new global::System.EventHandler(this.pictureBox1_Click);
            base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            base.ClientSize = new global::System.Drawing.Size(384, 283);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.toolStrip1);
            base.Controls.Add(this.toolStrip2);
            base.Controls.Add(this.webBrowser1);
            base.Controls.Add(this.pictureBox1);
            base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutmeForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Aboutme";
            base.TopMost = true;
            base.Load += new global::System.EventHandler(this.AboutmeForm_Load);
            base.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.AboutmeForm_KeyPress);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            base.ResumeLayout(false);
        }
		public AboutmeForm()
		{
			this.InitializeComponent();
		}
		private void Copyright_Click(object sender, EventArgs e)
		{
			Close();
		}
		private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Close is deferred with BeginInvoke so the clicked item's own Click handler, such as
			// the register launcher, still runs before the form goes away.
			BeginInvoke(new MethodInvoker(Close));
		}
		private void label1_Click(object sender, EventArgs e)
		{
			Close();
		}
		private void AboutmeForm_Load(object sender, EventArgs e)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// Needs LorreRel.xml beside the executable, with a root element carrying a Version
			// attribute; nothing here catches a load failure.
			xmlDoc.Load(Application.StartupPath + "\\LorreRel.xml");
			string strVersion = xmlDoc.DocumentElement.GetAttribute("Version");
			// The label is localized product text, then the version, then a localized registered
			// or unregistered suffix, joined with no separators added here.
			toolStripLabel1.Text = LangLocalize.Str2Local("GarsaNoWebcam");
			toolStripLabel1.Text += strVersion;
			if (Program.registeredVer)
			{
				toolStripLabel1.Text += LangLocalize.Str2Local("Registerd");
			}
			else
			{
				toolStripLabel1.Text += LangLocalize.Str2Local("Unregistered");
			}
			pictureBox1.ImageLocation = Application.StartupPath + "\\LogoError.jpg";
			// The browser stays hidden until webBrowser1_DocumentCompleted accepts the page, so an
			// unreachable or unexpected page leaves the logo showing.
			webBrowser1.Visible = false;
			string strURL = "";
			// A Program.strlcID of 0804 selects one host and every other value selects the other;
			// both serve the same page path.
			if (Program.strlcID == "0804")
			{
				strURL = "http://www.webcam-cn.example/aboutEvveRix.asp";
			}
			else
			{
				strURL = "http://www.webcam-vendor.example/aboutEvveRix.asp";
			}
			webBrowser1.Navigate(strURL);
			webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
		}
		private void button1_Click(object sender, EventArgs e)
		{
			Close();
		}
		private void toolStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Returns -1 when the element is absent or its value attribute is empty, and otherwise the
		/// parsed integer (value "3" gives 3); a non-numeric value makes int.Parse throw.
		/// </summary>
		private int GetEleValue(string strID)
		{
			HtmlElement htmlElement = webBrowser1.Document.GetElementById(strID);
			if (htmlElement == null)
			{
				return -1;
			}
			string strValue = htmlElement.GetAttribute("value");
			if (strValue == null || strValue == "")
			{
				return -1;
			}
			return int.Parse(strValue);
		}
		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Once the marker element has a value, the handler is detached so later completions
			// don't hook ExitElement again, and the browser is revealed over the logo.
			if (GetEleValue("GarsaNoPage") != -1)
			{
				webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
				HtmlElement htmlElement = webBrowser1.Document.GetElementById("ExitElement");
				if (htmlElement != null)
				{
					htmlElement.Click += new HtmlElementEventHandler(ExitElement_Click);
				}
				webBrowser1.Visible = true;
			}
		}
		private void ExitElement_Click(object sender, HtmlElementEventArgs eleEvt)
		{
			Close();
		}
		private void pictureBox1_Click(object sender, EventArgs e)
		{
			Close();
		}
		private void AboutmeForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			Close();
		}
		private void webBrowser1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Starts this executable with -R in the current directory; a Win32Exception from the
		/// launch is swallowed, and Close releases only the Process handle.
		/// </summary>
		private void toolStripButtonReg_Click_1(object sender, EventArgs e)
		{
			Process process = new Process();
			process.StartInfo.UseShellExecute = true;
			process.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
			process.StartInfo.FileName = Application.ExecutablePath;
			process.StartInfo.Arguments = "-R";
			try
			{
				process.Start();
				process.Close();
			}
			catch (Win32Exception)
			{
			}
		}
	}
}
