using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Timers;

namespace GetUpdate
{
    public partial class TrayForm
    {
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrayForm));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setStreamSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.physicalWebcamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.videoFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.enableMoreCamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addVirtualWebcamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showNewsTodayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showTrayIconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.registerNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutGarsaNoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.buttonClose = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Tag = "";
            this.notifyIcon1.Text = "Register to remove MoreCam Tray";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.BalloonTipShown += new System.EventHandler(this.notifyIcon1_BalloonTipShown);
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.contextMenuStrip1.Font = new System.Drawing.Font("Arial Narrow", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuStrip1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setStreamSourceToolStripMenuItem,
            this.toolStripSeparator1,
            this.enableMoreCamToolStripMenuItem,
            this.addVirtualWebcamToolStripMenuItem,
            this.showNewsTodayToolStripMenuItem,
            this.showTrayIconToolStripMenuItem,
            this.toolStripSeparator2,
            this.registerNowToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.aboutGarsaNoToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.contextMenuStrip1.Size = new System.Drawing.Size(177, 214);
            this.contextMenuStrip1.Text = "GarsaNo MoreCam Splitter";
            // 
            // setStreamSourceToolStripMenuItem
            // 
            this.setStreamSourceToolStripMenuItem.AutoSize = false;
            this.setStreamSourceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.physicalWebcamToolStripMenuItem,
            this.imageFileToolStripMenuItem,
            this.videoFileToolStripMenuItem});
            this.setStreamSourceToolStripMenuItem.Name = "setStreamSourceToolStripMenuItem";
            this.setStreamSourceToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.setStreamSourceToolStripMenuItem.Text = "Set stream source";
            this.setStreamSourceToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            // 
            // physicalWebcamToolStripMenuItem
            // 
            this.physicalWebcamToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.physicalWebcamToolStripMenuItem.Checked = true;
            this.physicalWebcamToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.physicalWebcamToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.physicalWebcamToolStripMenuItem.Name = "physicalWebcamToolStripMenuItem";
            this.physicalWebcamToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.physicalWebcamToolStripMenuItem.Text = "Webcam device";
            this.physicalWebcamToolStripMenuItem.Click += new System.EventHandler(this.physicalWebcamToolStripMenuItem_Click);
            // 
            // imageFileToolStripMenuItem
            // 
            this.imageFileToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.imageFileToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.imageFileToolStripMenuItem.Name = "imageFileToolStripMenuItem";
            this.imageFileToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.imageFileToolStripMenuItem.Text = "Image file";
            this.imageFileToolStripMenuItem.Click += new System.EventHandler(this.imageFileToolStripMenuItem_Click);
            // 
            // videoFileToolStripMenuItem
            // 
            this.videoFileToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.videoFileToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.videoFileToolStripMenuItem.Name = "videoFileToolStripMenuItem";
            this.videoFileToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.videoFileToolStripMenuItem.Text = "Video file";
            this.videoFileToolStripMenuItem.Click += new System.EventHandler(this.videoFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(173, 6);
            // 
            // enableMoreCamToolStripMenuItem
            // 
            this.enableMoreCamToolStripMenuItem.Checked = true;
            this.enableMoreCamToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableMoreCamToolStripMenuItem.Name = "enableMoreCamToolStripMenuItem";
            this.enableMoreCamToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.enableMoreCamToolStripMenuItem.Text = "Enable MoreCam";
            this.enableMoreCamToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.enableMoreCamToolStripMenuItem.Click += new System.EventHandler(this.enableMoreCamToolStripMenuItem_Click);
            // 
            // addVirtualWebcamToolStripMenuItem
            // 
            this.addVirtualWebcamToolStripMenuItem.Font = new System.Drawing.Font("Arial Narrow", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addVirtualWebcamToolStripMenuItem.Name = "addVirtualWebcamToolStripMenuItem";
            this.addVirtualWebcamToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.addVirtualWebcamToolStripMenuItem.Text = "Add virtual webcam";
            this.addVirtualWebcamToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.addVirtualWebcamToolStripMenuItem.Click += new System.EventHandler(this.addVirtualWebcamToolStripMenuItem_Click);
            // 
            // showNewsTodayToolStripMenuItem
            // 
            this.showNewsTodayToolStripMenuItem.Checked = true;
            this.showNewsTodayToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showNewsTodayToolStripMenuItem.Name = "showNewsTodayToolStripMenuItem";
            this.showNewsTodayToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.showNewsTodayToolStripMenuItem.Text = "Show top news today";
            this.showNewsTodayToolStripMenuItem.Click += new System.EventHandler(this.showNewsTodayToolStripMenuItem_Click);
            // 
            // showTrayIconToolStripMenuItem
            // 
            this.showTrayIconToolStripMenuItem.Checked = true;
            this.showTrayIconToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showTrayIconToolStripMenuItem.Name = "showTrayIconToolStripMenuItem";
            this.showTrayIconToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.showTrayIconToolStripMenuItem.Text = "Show tray icon";
            this.showTrayIconToolStripMenuItem.Click += new System.EventHandler(this.showTrayIconToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(173, 6);
            // 
            // registerNowToolStripMenuItem
            // 
            this.registerNowToolStripMenuItem.Name = "registerNowToolStripMenuItem";
            this.registerNowToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.registerNowToolStripMenuItem.Text = "Register now";
            this.registerNowToolStripMenuItem.Click += new System.EventHandler(this.registerNowToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // aboutGarsaNoToolStripMenuItem
            // 
            this.aboutGarsaNoToolStripMenuItem.Name = "aboutGarsaNoToolStripMenuItem";
            this.aboutGarsaNoToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.aboutGarsaNoToolStripMenuItem.Text = "About";
            this.aboutGarsaNoToolStripMenuItem.Click += new System.EventHandler(this.aboutGarsaNoToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(-2, -12);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(1035, 59);
            this.webBrowser1.TabIndex = 1;
            // 
            // buttonClose
            // 
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonClose.ForeColor = System.Drawing.Color.Gray;
            this.buttonClose.Location = new System.Drawing.Point(512, 0);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(24, 24);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "X";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // TrayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.ClientSize = new System.Drawing.Size(1063, 25);
            this.ControlBox = false;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.webBrowser1);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(203)))), ((int)(((byte)(116)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(5000, 5000);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrayForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "TrayForm";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.TrayForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        
    }
}
