/*
 * Shows the site after login, maximized, in the WebBrowser handed over by the login form, which
 * Controls.Add moves into this form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrateVel
{
    /// <summary>
    /// 登录后的系统页面,沿用登录页的WebBrowser(会话与ServerJsToClient)
    /// </summary>
    public class WebForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser web;

        public WebForm(string url, WebBrowser web)
        {
            // Assigned before InitializeComponent, which docks and adds this control.
            this.web = web;
            InitializeComponent();
            web.Navigate(url);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrivovexLogin));
            this.SuspendLayout();
            this.web.Dock = DockStyle.Fill;
            this.web.Visible = true;
            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.web);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WebForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "示例云管理系统";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.WebForm_FormClosing);
            this.ResumeLayout(false);
        }

        private void WebForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //登录窗口已隐藏,关闭时退出整个系统
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps this form alive so that CloseSystem governs the shutdown;
                // closes for any other reason go through.
                e.Cancel = true;
                PrivovexLogin.CloseSystem();
            }
        }
    }
}
