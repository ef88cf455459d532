/*
 * Defines an empty 249x126 form whose Load handler does nothing, so showing it displays a blank
 * window titled GetFreeLicense.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace GetUpdate
{
    public class GetFreeLicense : Form
    {
        private IContainer components = null;

        public GetFreeLicense()
        {
            InitializeComponent();
        }

        private void GetFreeLicense_Load(object sender, EventArgs e)
        {

        }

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(249, 126);
            this.Name = "GetFreeLicense";
            this.Text = "GetFreeLicense";
            this.Load += new System.EventHandler(this.GetFreeLicense_Load);
            this.ResumeLayout(false);
        }
    }
}
