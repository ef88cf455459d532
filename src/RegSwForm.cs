/*
 * Hosts a web browser that loads a registration page, with the product, machine, random and
 * language codes from Program in the query string, and reacts when each page finishes loading.
 * When the page holds the payment form, Submit is enabled. Submitting it, an accepted serial
 * number, or a page with no modules to buy starts a background thread. That thread keeps posting
 * an XML license request to a web endpoint until licenses are handed to a native call. The request
 * XML is built once in Form_Load, may gain a USERSN attribute before the thread starts, and is
 * read on every retry. After activation the thread posts a window message, signals a COM pumper
 * and navigates the browser onward, updating the status label through ControlLble because it runs
 * off the UI thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;
using System.Net;
using System.Xml;

using mshtml;
using MXKSPUMPERLib;
using System.Web;
using System.Text;


namespace GetUpdate
{
	/// <summary>
	/// Registration and activation form.
	/// </summary>
	public class RegSwForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// CreateGetLicenseRequestXml calls this and the next export, plus _ff7x011GetFmdf, once
		/// per effect file to get the module id, version and code string written into each Module
		/// element.
		/// </summary>
		[DllImport("GarsanoMLL.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int _ff7x011GetMdId(string pszFile);
		[DllImport("GarsanoMLL.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int _ff7x011GetMdVer(string pszFile);
		[DllImport("GarsanoMLL.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int __ffY11d(string strModuleFile);
		[DllImport("GarsanoMLL.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern string _ff7x011GetFmdf(string pszFile);
		/// <summary>
		/// GetLicenseXMLRequest calls this with a module index (id minus 1000), auth type 1 and a
		/// 16-byte license.
		/// </summary>
		[DllImport("MxKsProxy.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int _f5h006(Int16 nModuleID, Int16 authType, Byte[] authBin, int uLen);
		[DllImport("MxKsProxy.dll", CallingConvention = CallingConvention.StdCall)]
		public static extern int _ff7x018(Byte[] pBufOut, int count);

		private System.Windows.Forms.Button PayNow;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.WebBrowser webBrowser1;
		private System.Windows.Forms.Label labelloadpage;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolTip MaintoolTip;
		/// <summary>
		/// Request XML built in Form_Load, possibly extended with USERSN, and re-sent unchanged on
		/// every retry of GetLicenseThreadProc.
		/// </summary>
		private string strGetLicenseRequesXML;
		/// <summary>
		/// Page type read from the hidden "typepage" element: 0 leads to a payment submit and the
		/// polling thread, 2 to a serial-number submit, any other value to a plain submit.
		/// </summary>
		private int subMitType= 0;
		/// <summary>
		/// Number of reloads made by webBrowser1_RegisterSNComplete when the payment form is
		/// missing; reloading stops once it reaches 3.
		/// </summary>
		private int RefreshCount = 0;
		/// <summary>
		/// Matches ControlLbleT so ControlLble can marshal its arguments onto the UI thread.
		/// </summary>
		public delegate void ControlLbleFunc(int pos, string text,bool bshow);
		
		public RegSwForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetUpdate.RegSwForm));
            this.PayNow = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelloadpage = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.MaintoolTip = new System.Windows.Forms.ToolTip(this.components);
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PayNow
            // 
            this.PayNow.BackColor = System.Drawing.Color.AntiqueWhite;
            this.PayNow.Enabled = false;
            this.PayNow.ForeColor = System.Drawing.Color.Blue;
            this.PayNow.Location = new System.Drawing.Point(294, 389);
            this.PayNow.Name = "PayNow";
            this.PayNow.Size = new System.Drawing.Size(109, 33);
            this.PayNow.TabIndex = 1;
            this.PayNow.Text = "Submit";
            this.PayNow.UseVisualStyleBackColor = false;
            this.PayNow.Click += new System.EventHandler(this.button1_Click);
            // 
            // Cancel
            // 
            this.Cancel.BackColor = System.Drawing.Color.AntiqueWhite;
            this.Cancel.Location = new System.Drawing.Point(418, 389);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(103, 33);
            this.Cancel.TabIndex = 2;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = false;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelloadpage);
            this.groupBox1.Controls.Add(this.webBrowser1);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox1.Location = new System.Drawing.Point(1, -15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(531, 387);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // labelloadpage
            // 
            this.labelloadpage.Font = new System.Drawing.Font("Arial Narrow", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelloadpage.ForeColor = System.Drawing.Color.Red;
            this.labelloadpage.Location = new System.Drawing.Point(-2, 290);
            this.labelloadpage.Name = "labelloadpage";
            this.labelloadpage.Size = new System.Drawing.Size(525, 25);
            this.labelloadpage.TabIndex = 1;
            this.labelloadpage.Text = "Loading page...Please wait!";
            this.labelloadpage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 401);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(146, 21);
            this.button1.TabIndex = 4;
            this.button1.Text = "Have register code";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(3, 17);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(525, 367);
            this.webBrowser1.TabIndex = 0;
            // 
            // RegSwForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(530, 434);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.PayNow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RegSwForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Register Now";
            this.Load += new System.EventHandler(this.Form_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Chooses one of three pages: the completion page when registered, the serial-number page
		/// for product 1001 in language 0804, and the module purchase page otherwise. For the last
		/// two it attaches the matching DocumentCompleted handler before navigating.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			PayNow.Text = LangLocalize.Str2Local("Submit");
			Cancel.Text = LangLocalize.Str2Local("Cancel");
			labelloadpage.Text = LangLocalize.Str2Local("WaitLoadPay");
			button1.Text = LangLocalize.Str2Local("HaveRegCode");
			this.Text = LangLocalize.Str2Local("RegisterNow");

			// Built before navigation so the load handlers and the license thread find it ready.
			strGetLicenseRequesXML = CreateGetLicenseRequestXml();
			try
			{
				// Any failure reading the settings file is swallowed and strUserID stays empty.
				String strMeidaWebCamXMLFilePath,strUserID = "";
				strMeidaWebCamXMLFilePath= System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);				
				strMeidaWebCamXMLFilePath += "\\GarsaNo\\WebCam\\MxWebCam.xml";
				XmlDocument xmlDoc		= new XmlDocument();				
				xmlDoc.Load(strMeidaWebCamXMLFilePath);
				XmlElement SysConfigXmlElement =xmlDoc.DocumentElement;
				strUserID =SysConfigXmlElement.GetAttribute("USERID");
			}
			catch(Exception)
			{
			}

			subMitType = 0;

			System.Collections.ArrayList AL = new System.Collections.ArrayList();
			// GetAllFileByDir adds nothing when Program.registeredVer is true, so the list can be
			// non-empty only in unregistered builds and the test below reduces to registeredVer.
			GetAllFileByDir(AppDomain.CurrentDomain.BaseDirectory + "Effects\\", ".cef", ref AL);
			string strCallBackUrl;
			// No load handler is attached on this path, so the completion page never enables
			// Submit.
			if((AL.Count==0)&&Program.registeredVer)
			{
				strCallBackUrl= "http://pay.garsano.example/RegisterComplete.aspx";
				strCallBackUrl += "?QUERY=1&TXPCODE="+Program.strProductId+"&TXMCODE="+Program.strMachinCode+"&RNDCODE=" + Program.strRndCode+"&LANGCODE="+Program.strlcID;
				webBrowser1.Navigate(strCallBackUrl);
				ControlLble(150,LangLocalize.Str2Local("WaitLoadPay"),false);
				PayNow.Enabled = false;
				return;
			}
			// short.Parse throws if the product id is not numeric.
			if (short.Parse(Program.strProductId) == 1001 && Program.strlcID == "0804")
			{
				ControlLble(150,LangLocalize.Str2Local("WaitLoadPay"),true);
				webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_RegisterSNComplete);
				strCallBackUrl= "http://pay.garsano.example/UserRegister.aspx";
				strCallBackUrl += "?QUERY=2&TXPCODE=1001&TXMCODE="+Program.strMachinCode+"&RNDCODE=" + Program.strRndCode+"&LANGCODE="+Program.strlcID;
				webBrowser1.Navigate(strCallBackUrl);
			}else
			{
				ControlLble(150,LangLocalize.Str2Local("WaitLoadPay"),true);
				webBrowser1.DocumentCompleted +=new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
				strCallBackUrl= "http://pay.garsano.example/UserRegister.aspx";
				strCallBackUrl += "?TXPCODE="+Program.strProductId+"&TXMCODE="+Program.strMachinCode+"&RNDCODE=" + Program.strRndCode+"&LANGCODE="+Program.strlcID;
				webBrowser1.Navigate(strCallBackUrl);
			}

		}

		/// <summary>
		/// Detaches itself first because DocumentCompleted fires on every load; it is re-attached
		/// only for a retry. With RefreshCount at 0, 1 and 2 the page is reloaded, so the fourth
		/// completion without a form shows the failure text. The 1.5 s sleep runs on the UI thread.
		/// </summary>
		private void webBrowser1_RegisterSNComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_RegisterSNComplete);
			IHTMLDocument2 doc = (IHTMLDocument2)webBrowser1.Document.DomDocument;
			HTMLFormElement form = (HTMLFormElement) doc.all.item("paypal",0);
			System.Threading.Thread.Sleep(1500);
			if(form == null)
			{
				if(RefreshCount < 3)
				{
					webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_RegisterSNComplete);
					webBrowser1.Navigate(webBrowser1.Url);
					RefreshCount++;
					return;
				}
				labelloadpage.Text = LangLocalize.Str2Local("LoadPayFail");
			}else
			{
				subMitType = 2;
				PayNow.Enabled = true;
				button1.Enabled = true;
				labelloadpage.Visible= false;
			}
			subMitType = 0;
			// int.Parse throws if "typepage" holds a non-numeric value.
			HtmlElement t1 = webBrowser1.Document.GetElementById("typepage");
			if(t1 != null)
			{
				string strValue = t1.GetAttribute("value");
				if(strValue != null)
				{
					subMitType = int.Parse(strValue);
				}
			}

			// A "resultexec" value of 1 on a type 2 page means the serial was accepted. The "SN"
			// value is then stored as USERSN on the request root before activation starts.
			HtmlElement today = webBrowser1.Document.GetElementById("resultexec");
			string strValueX = today.GetAttribute("value");
			int lREsulT = 0;
			if(strValueX != null)
			{
				lREsulT = int.Parse(strValueX);
			}
			if(subMitType == 2 && lREsulT ==1)
			{
				HtmlElement today1 = webBrowser1.Document.GetElementById("SN");
				string strValue = today1.GetAttribute("value");
				XmlDocument xmlDoc		= new XmlDocument();				
				xmlDoc.LoadXml(strGetLicenseRequesXML);
				XmlElement xmlElemt = xmlDoc.DocumentElement;				
				if(strValue !=null)
				{
					xmlElemt.SetAttribute("USERSN",strValue);
				}
				strGetLicenseRequesXML = xmlDoc.OuterXml.ToString();
				ControlLble(200,LangLocalize.Str2Local("ActivaeNow"),true);
				Thread t = new Thread(new ThreadStart(GetLicenseThreadProc));
				t.IsBackground = true;
				t.Start();

			}
		}


		/// <summary>
		/// Safe to call from the UI thread or the license thread: when InvokeRequired is true,
		/// Invoke runs ControlLbleT synchronously on the UI thread with the same arguments. The pos
		/// argument is not used in either branch.
		/// </summary>
		private void ControlLble(int pos,string text,bool bshow)
		{
			
			if (this.labelloadpage.InvokeRequired) 
			{
				object[] paralist = new object[]{pos,text,bshow};

				ControlLbleFunc CL = new ControlLbleFunc(this.ControlLbleT);
				this.labelloadpage.Invoke(CL,paralist);
			}else
			{
				 labelloadpage.Visible = bshow;
				 labelloadpage.Text = text;
			}

		
		}

		private void ControlLbleT(int pos,string text,bool bshow)
		{
				 labelloadpage.Visible = bshow;
				 labelloadpage.Text = text;
		}

		//Check all file by dir name
		static void GetAllFileByDir(string DirPath,string strExt,ref ArrayList AL)
		{

			// Walks the tree depth-first and matches extensions case-insensitively. A missing
			// directory adds nothing, and nothing is added at any depth while
			// Program.registeredVer is true.
			if (!Directory.Exists(DirPath))
				return; //不存在目录,则直接返回
			string[] FilePath = Directory.GetFiles(DirPath); //获取当前目录下所以文件名含路径
			foreach (string s in FilePath)
			{					
				string extension = Path.GetExtension(s).ToLower(); 
				if (Path.GetExtension(s).ToLower()== strExt.ToLower() && !Program.registeredVer)
				{

					AL.Add(s);
									
				}

				
			}
			//Get Dir
			string[] DiretoryPath = Directory.GetDirectories(DirPath);
			foreach(string Dir in DiretoryPath)
			{
				GetAllFileByDir(Dir,strExt,ref AL);
			}
		}

		/// <summary>
		/// Returns true exactly when Program.registeredVer is true, since the list is always empty
		/// then.
		/// </summary>
		public static bool IsAllModuleActivate()
		{
			System.Collections.ArrayList AL = new System.Collections.ArrayList();
			GetAllFileByDir(AppDomain.CurrentDomain.BaseDirectory + "Effects\\", ".cef", ref AL);
			//if should need module count =0 ,and register Version =true
			if((AL.Count == 0) && Program.registeredVer)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The root carries machine, product and random codes with QUERYTYPE 2. A fixed core module
		/// (id 1000, version 1, all-zero code) comes first, then one Module per effect file with
		/// status attributes set to 0.
		/// </summary>
		public static  String CreateGetLicenseRequestXml()
		{
						
			
			XmlDocument xDoc = new XmlDocument();
			XmlDeclaration xdecl;
			xdecl=xDoc.CreateXmlDeclaration("1.0","UTF-8",null);
			xDoc.AppendChild(xdecl);
			
			XmlElement root = xDoc.CreateElement("GarsaNo");
			root.SetAttribute("TXMCODE",Program.strMachinCode);
			root.SetAttribute("TXPCODE",Program.strProductId);
			root.SetAttribute("RNDCODE",Program.strRndCode);
			root.SetAttribute("QUERYTYPE","2");
			xDoc.AppendChild(root);

			//Core Module
			XmlElement xe1 =xDoc.CreateElement("Module");
			xe1.SetAttribute("id","1000");
			xe1.SetAttribute("ModuleVer","1");
			xe1.SetAttribute("TXFCODE","00000000000000000000000000000000");
			xe1.SetAttribute("InStatus","0");
			xe1.SetAttribute("OutStatus","0");
			root.AppendChild(xe1);

			// Effect Object Module
			System.Collections.ArrayList AL = new System.Collections.ArrayList();
			GetAllFileByDir(AppDomain.CurrentDomain.BaseDirectory + "Effects\\", ".cef", ref AL);
			
			int iID;
			int iVersion;
			String strFmdf;
			foreach (String s in AL)
			{
				iID = -1;
				iVersion = 1;

				strFmdf = _ff7x011GetFmdf( s);					
				iID =  _ff7x011GetMdId(s);
				iVersion =  _ff7x011GetMdVer(s);
				// Native ids are offset by 1000: a native id of 5 is sent as "1005", and
				// GetLicenseXMLRequest subtracts 1000 again.
				iID=iID + 1000;
					
				XmlElement xe =xDoc.CreateElement("Module");
				xe.SetAttribute("id",iID.ToString());
				xe.SetAttribute("ModuleVer",iVersion.ToString());
				xe.SetAttribute("TXFCODE",strFmdf);
				xe.SetAttribute("InStatus","0");
				xe.SetAttribute("OutStatus","0");
				root.AppendChild(xe);

			}

			// InnerXml includes the XML declaration appended above.
			return xDoc.InnerXml.ToString();
		}
		//define function
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent,  IntPtr hwndChildAfter,  string lpszClass, string lpszWindow);
		[DllImport("user32.dll")]
		public static extern IntPtr PostMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Spaces are removed and each pair of characters is parsed as one hex byte, so "A1 B2"
		/// gives {0xA1, 0xB2}. An odd-length string gets a trailing space so that the length halves
		/// evenly.
		/// </summary>
		private static byte[] strToToHexByte(string hexString)
		{
			hexString = hexString.Replace(" ", "");
			if ((hexString.Length % 2) != 0)
				hexString += " ";
			byte[] returnBytes = new byte[hexString.Length / 2];
			for (int i = 0; i < returnBytes.Length; i++)
				returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
			return returnBytes;
		}

		/// <summary>
		/// Compiled as unsafe code because it passes the address of a local null pointer as the
		/// output argument, with a 4-byte zero buffer as input.
		/// </summary>
		unsafe static private void NotifySvr()
		{
			StreamPumperClass pumper = new StreamPumperClass();
			byte[] btIn = new byte[4];
			object objIn = btIn; // notify svr
			void * pOut = null;
			void **ppOut = &pOut;
			IntPtr retOut= (IntPtr) ppOut;
			pumper.PumpControl(0x759, objIn, retOut);
		}
		
		/// <summary>
		/// Sends the XML as UTF-8 with a 30 s timeout, then URL-decodes the reply before parsing it
		/// as XML. Opening and writing the request stream sit outside the try, so errors there
		/// propagate to the caller; only response errors return false.
		/// </summary>
		public static bool GetLicenseXMLRequest(string strXmlstring)
		{
			bool bResult = false;
			byte [] bpush;
			bpush = System.Text.Encoding.UTF8.GetBytes(strXmlstring);
			HttpWebRequest WebReq = (HttpWebRequest)System.Net.WebRequest.Create("http://pay.garsano.example/Activate.aspx");
			WebReq.Method = "POST";
			WebReq.ContentType = "text/xml";
			WebReq.ContentLength = bpush.Length;
			WebReq.Timeout = 30000;//30s
			Stream newStream=WebReq.GetRequestStream();
			newStream.Write(bpush,0,bpush.Length);
			newStream.Close();
			string strResult = "";
			try
			{
				HttpWebResponse WebResp = (HttpWebResponse)WebReq.GetResponse();
				 Stream s = WebResp.GetResponseStream();
				 StreamReader sr = new StreamReader(s, System.Text.Encoding.UTF8);
				strResult = HttpUtility.UrlDecode(sr.ReadToEnd());
				WebResp.Close();
			}
			catch(Exception)
			{
				return bResult;
			}
				
			XmlDocument xmlDoc		= new XmlDocument();				
			// With no resolver the parser does not fetch external DTDs or entities referenced by
			// the reply.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(strResult);
			XmlElement rootxe =xmlDoc.DocumentElement;
			// A root OutStatus of 0 means no activation. int.Parse throws if the attribute is
			// missing.
			if (int.Parse(rootxe.GetAttribute("OutStatus"))==0)
				return false;
			bool bNeedNotify = false;
			bResult = true;
			// Modules with OutStatus 0, or whose license does not decode to exactly 16 bytes, are
			// skipped. Each remaining module goes to the native call with its id minus 1000, so
			// "1005" becomes 5 and the core "1000" becomes 0.
			foreach(XmlElement xe in rootxe)
			{
				
				if(int.Parse(xe.GetAttribute("OutStatus")) == 0)
				{
					bResult = false;
					continue;
				}
				String ModuleId= xe.GetAttribute("id");
				String strLicense= xe.GetAttribute("License");
				Int16 ModuleIDX =short.Parse(ModuleId);
				byte[] licensebytes =strToToHexByte(strLicense);
				int   License_Len = licensebytes.GetLength(0);
				if(License_Len != 16)
				{
					bResult = false;
					continue;
				}
				bNeedNotify = true;//need notify sevice application
				_f5h006((short)(ModuleIDX-1000),1,licensebytes, License_Len);
			
			}

				
			// True when at least one license reached the native call, even if other modules
			// failed.
			return bNeedNotify;
			
		}

		/// <summary>
		/// Same notification sequence GetLicenseThreadProc performs after activation: post message
		/// 3086 to the window found by class name, then signal the pumper.
		/// </summary>
		public static void NotifService()
		{
			//find MdSrcFrmwrk module window
			IntPtr myhwnd;

			myhwnd = FindWindow("GarsaNoWebcamEnhanceKitWindowClass",null);
			PostMessage(myhwnd,3086,new System.IntPtr(0),(IntPtr)0);
			NotifySvr();
		}
		/// <summary>
		/// Retries every 4 s with no limit until a license is installed. Because the thread is a
		/// background thread, it ends with the process. Status texts then show for about 3 s and
		/// 1.5 s before the label is hidden.
		/// </summary>
		public  void GetLicenseThreadProc()
		{

			for(;;)
			{
				if(GetLicenseXMLRequest(strGetLicenseRequesXML))
					break;

				Thread.Sleep(4000);
			}

			IntPtr myhwnd = FindWindow("GarsaNoWebcamEnhanceKitWindowClass",null);
			PostMessage(myhwnd,3086,new System.IntPtr(0),(IntPtr)0);
			NotifySvr();


			ControlLble(200,LangLocalize.Str2Local("ActivaeNow"),true);

			Thread.Sleep(3000);
			ControlLble(200,LangLocalize.Str2Local("RegComplete"),true);
			Thread.Sleep(1500);
			ControlLble(200,LangLocalize.Str2Local("RegComplete"),false);


			System.Collections.ArrayList AL = new System.Collections.ArrayList();
			GetAllFileByDir(AppDomain.CurrentDomain.BaseDirectory + "Effects\\", ".cef", ref AL);
			string strCallBackUrl;
			String strMeidaWebCamXMLFilePath,strUserID = "";
			try
			{
				
				strMeidaWebCamXMLFilePath= System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);				
				strMeidaWebCamXMLFilePath += "\\GarsaNo\\WebCam\\MxWebCam.xml";
				XmlDocument xmlDoc		= new XmlDocument();				
				xmlDoc.Load(strMeidaWebCamXMLFilePath);
				XmlElement SysConfigXmlElement =xmlDoc.DocumentElement;
				strUserID =SysConfigXmlElement.GetAttribute("USERID");
			}
			catch(Exception)
			{
			}
			// Same test as Form_Load, re-checked now that activation is done: registered builds go
			// to the completion page, others reload the registration page with QUERY=2.
			if((AL.Count==0)&&Program.registeredVer)
			{
				// Removing a handler that is not attached has no effect, so this is harmless when
				// the serial-number path was never used.
				webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_RegisterSNComplete);
				strCallBackUrl= "http://pay.garsano.example/RegisterComplete.aspx";
				strCallBackUrl += "?QUERY=1&TXPCODE="+Program.strProductId+"&TXMCODE="+Program.strMachinCode+"&RNDCODE=" + Program.strRndCode+"&LANGCODE="+Program.strlcID;
				webBrowser1.Navigate(strCallBackUrl);
				ControlLble(150,LangLocalize.Str2Local("WaitLoadPay"),false);
				PayNow.Enabled = false;

			}else
			{

				strCallBackUrl= "http://pay.garsano.example/UserRegister.aspx";
				strCallBackUrl += "?QUERY=2&TXPCODE="+Program.strProductId+"&TXMCODE="+Program.strMachinCode+"&RNDCODE=" + Program.strRndCode+"&LANGCODE="+Program.strlcID;
				webBrowser1.Navigate(strCallBackUrl);

			}

			// Only product 1002 shows the restart notice, on the default desktop so it appears
			// without an owner window.
			if(Program.strProductId =="1002")
			{
				MessageBox.Show("You may need to restart system to take effect!",
							"Restart request",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1,
							MessageBoxOptions.DefaultDesktopOnly);
			}



		}
		/// <summary>
		/// Submit handler. It re-reads the page type from the current page and disables both
		/// buttons when the payment form is missing.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			IHTMLDocument2 doc = (IHTMLDocument2)webBrowser1.Document.DomDocument;
			HTMLFormElement form = (HTMLFormElement) doc.all.item("paypal",0);
			String strCallBackUrl= webBrowser1.Url.AbsoluteUri;
			String strMeidaWebCamXMLFilePath,strUserID = "";
			HtmlElement t1 = webBrowser1.Document.GetElementById("typepage");
			subMitType = 0;
			if(t1 != null)
			{
				string strValue = t1.GetAttribute("value");
				if(strValue != null)
				{
					subMitType = int.Parse(strValue);
				}
			}

			if(form == null)
			{
				ControlLble(200,LangLocalize.Str2Local("SeverErr"),true);
				PayNow.Enabled = false;
				button1.Enabled = false;
			}else
			{
				// A type 0 page starts polling for the license immediately after submitting,
				// without waiting for the next page to load.
				if(subMitType == 0)
				{
					form.submit();
					ControlLble(200,LangLocalize.Str2Local("WaitPay"),true);
					PayNow.Enabled = false;
					button1.Enabled = false;
					Cancel.Text = LangLocalize.Str2Local("Close");
					Thread t = new Thread(new ThreadStart(GetLicenseThreadProc));
					t.IsBackground = true;
					t.Start();
					return;

				}else if(subMitType == 2)
				{
					HtmlElement t11 = webBrowser1.Document.GetElementById("SN");
					// The handler is attached before submit so the result page's completion
					// reaches webBrowser1_RegisterSNComplete. Nothing happens if the SN field is
					// disabled.
					if(t11.Enabled == true)
					{
						ControlLble(200,LangLocalize.Str2Local("ActivaeNow"),true);
						webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_RegisterSNComplete);
						form.submit();
						PayNow.Enabled = false;
						button1.Enabled = false;
						Cancel.Text = LangLocalize.Str2Local("Close");

					}
				}else
				{
					form.submit();
				}
			}
			
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Detaches itself so later navigations, such as a submit, do not run it again.
		/// </summary>
		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			webBrowser1.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
			IHTMLDocument2 doc = (IHTMLDocument2)webBrowser1.Document.DomDocument;
			HTMLFormElement form = (HTMLFormElement) doc.all.item("paypal",0);
			
			HTMLTable m_moduletable = (HTMLTable) doc.all.item("ModuleTable",0);
			// A table with at most one row (header only) means there is nothing to buy, so
			// activation starts at once and the payment form is not checked.
			if (m_moduletable.rows.length <= 1)
			{//no license
				ControlLble(200,LangLocalize.Str2Local("GetLicense"),true);
				PayNow.Enabled = false;
				button1.Enabled = false;
				Cancel.Text = "Close";
				Thread t = new Thread(new ThreadStart(GetLicenseThreadProc));
				t.IsBackground = true;
				t.Start();
				return;
			}
			if(form == null)
			{
				labelloadpage.Text = LangLocalize.Str2Local("LoadPayFail");
			}else
			{
				PayNow.Enabled = true;
				button1.Enabled = true;
				labelloadpage.Visible= false;
			}
			

		}

		/// <summary>
		/// Handler for the hidden button. It appends 30 random 16-character codes to one text file
		/// in the current directory, and for each code two SQL insert statements, with the code
		/// concatenated into the text, to a second file. The 1.5 s sleep per code keeps the UI
		/// thread busy for at least 45 s.
		/// </summary>
		private void button1_Click_1(object sender, EventArgs e)
		{
			string path = Environment.CurrentDirectory + "\\MoreCam_regNow.txt";
			string path1 = Environment.CurrentDirectory + "\\MoreCam_regNow_SQL.txt";
			StreamWriter sw = File.AppendText(path);
			StreamWriter sw1 = File.AppendText(path1);
			for(int i = 0;i<30;i++)
			{
				string strTransaction =Program.CreateRandomCode(16);
				string strsqlTrct = "insert into GMTbl_UserTransaction(UserID,TransactionCode,RandCode, ProductId,UserMachineCode, payment_gross,mc_currency,TractionTime) values ('regNow','" + strTransaction + "','0000000000', 1002, '00000000000000000000000000000000', 12.00, 'USD','"+System.DateTime.Today.ToString()+"')";
				string strsqlTrctx = "insert into GMTbl_UserModules(UserID,ProductId,ModuleId,TransactionCode) values ('regNow',1002,1000,'" + strTransaction + "')";

			
				sw1.WriteLine(strsqlTrct);
				sw1.WriteLine(strsqlTrctx);
				sw.WriteLine(strTransaction);

				Thread.Sleep(1500);
			}
			
			sw.Flush();
			sw.Close();
			sw1.Flush();
			sw1.Close();
		}
	}
}
