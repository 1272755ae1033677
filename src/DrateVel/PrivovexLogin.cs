/*
 * Login window that accepts a password only after hardware and server checks pass. On load it
 * requires a USB hub whose identifier contains ukeyCode and a file on a CD-ROM drive that decrypts
 * to a fixed marker. It then tests the link to the configured centre address, gets the update and
 * web base addresses from a web service, and runs the update check. After that it loads the login
 * page into a hidden WebBrowser. Two seconds later the timer asks the page script for the user
 * name using key and random codes read from removable drives. On login the page's Go script is
 * called, and its success opens WebForm with the same browser. The static fields carry these
 * values between steps, so getClientInfo must run before AutoUpdate and before navigation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.IO;
using System.Configuration;
using AutoUpdate;
using System.Xml;
using ThreeSystems;
using DrateVel.notifyIcon;

namespace DrateVel
{
    public class PrivovexLogin : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private System.Windows.Forms.Timer timer1;
        private Panel pan_login;
        private Panel pan_exit;
        private Label label1;

        /// <summary>
        /// Matched as a substring of each WMI hub entry built by getUID; the backslashes are
        /// doubled to match the escaped form used inside WMI relative paths.
        /// </summary>
        public static string ukeyCode = "USB\\\\VID_2011&PID_2006\\\\009WA023";
        /// <summary>
        /// Base web address set by getClientInfo from the second comma-separated part of the
        /// service reply; the login and system page addresses are this value plus a configured
        /// path.
        /// </summary>
        public static string webUrl = "";
        /// <summary>
        /// Copied from keycode at the start of uNameLoad and passed as the first argument to both
        /// page scripts.
        /// </summary>
        public static string uid = "";
        /// <summary>
        /// Decrypted contents of keycode_file.dps, read in getClientInfo; it stays empty until that
        /// method runs.
        /// </summary>
        public static string keycode = "";
        /// <summary>
        /// Hidden browser created in Load; its loaded page supplies the GetUName and Go scripts,
        /// and it is handed to WebForm after a successful login.
        /// </summary>
        public WebBrowser web = null;
        /// <summary>
        /// Refreshed from rand_file.dps on each uNameLoad call and reused unchanged by winLogin.
        /// </summary>
        public string UsRandNumber = "";
        /// <summary>
        /// First part of the service reply plus "AutoClient/"; AutoUpdate writes it into the local
        /// update list and uses it as the base of the remote list.
        /// </summary>
        public static string CupdateUrl = "";
        private XmlFiles updaterXmlFiles = null; //更新文件列表
        private string updateUrl = string.Empty; //更新目录
        private string tempUpdatePath = string.Empty;//临时文件夹
        /// <summary>
        /// Result of CheckForUpdate; any positive value starts the external updater and ends this
        /// process.
        /// </summary>
        private int availableUpdate = 0;
        public PrivovexLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container, which owns timer1, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless 610×390 form whose controls sit over the background image; the two
        /// transparent panels act as the login and exit buttons, and timer1 fires once after 2000
        /// ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrivovexLogin));
            this.txtUserName = new TextBox();
            this.txtPassword = new TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pan_login = new Panel();
            this.pan_exit = new Panel();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // txtUserName
            // 
            this.txtUserName.BorderStyle = BorderStyle.None;
            this.txtUserName.Location = new Point(184, 151);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(287, 14);
            this.txtUserName.TabIndex = 0;
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = BorderStyle.None;
            this.txtPassword.Location = new Point(184, 222);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(287, 14);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.KeyPress += new KeyPressEventHandler(this.txtPassword_KeyPress);
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // pan_login
            // 
            this.pan_login.BackColor = Color.Transparent;
            this.pan_login.Location = new Point(125, 279);
            this.pan_login.Name = "pan_login";
            this.pan_login.Size = new Size(173, 38);
            this.pan_login.TabIndex = 2;
            this.pan_login.Click += new EventHandler(this.pan_login_Click);
            // 
            // pan_exit
            // 
            this.pan_exit.BackColor = Color.Transparent;
            this.pan_exit.Location = new Point(313, 279);
            this.pan_exit.Name = "pan_exit";
            this.pan_exit.Size = new Size(173, 38);
            this.pan_exit.TabIndex = 3;
            this.pan_exit.Click += new EventHandler(this.pan_exit_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.FromArgb(104, 104, 104);
            this.label1.Location = new Point(473, 369);
            this.label1.Name = "label1";
            this.label1.Size = new Size(125, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "监制：示例单位";
            // 
            // PrivovexLogin
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImage = Resource1.bg;
            this.ClientSize = new Size(610, 390);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pan_exit);
            this.Controls.Add(this.pan_login);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUserName);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrivovexLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PrivovexLogin";
            this.Load += new EventHandler(this.PrivovexLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Order matters here: the hardware check runs first, and any result other than "YES" is
        /// shown as the message before the process exits. Next comes the connection test, then
        /// getClientInfo, which fills CupdateUrl and webUrl. AutoUpdate may exit the process.
        /// Navigation comes last because it needs webUrl.
        /// </summary>
        private void PrivovexLogin_Load(object sender, EventArgs e)
        {
            // queryCadreuserById returns either "YES" or a readable reason, which is shown
            // directly to the user.
            String flag = queryCadreuserById();
            if (!flag.Equals("YES"))
            {
                MessageBox.Show(flag, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                System.Environment.Exit(Environment.ExitCode); ;
                System.Windows.Forms.Application.Exit();
                
            }
            web = new WebBrowser();//初始化web对象
            // Exposes a ServerJsToClient instance to the page's script through window.external.
            web.ObjectForScripting = new ServerJsToClient();
            web.Dock = DockStyle.Fill;
            // The browser is added to Controls but kept invisible; it serves only as a script host
            // for the login calls.
            web.Visible = false;//前台不显示
            web.ScriptErrorsSuppressed = true;//屏蔽错误
            this.Controls.Add(web);

            // The centerip setting is read through the obsolete ConfigurationSettings API; if the
            // address cannot be reached, the user gets error QG048 and the application ends.
            if (VPN.GetVPN().TestConnection(ConfigurationSettings.AppSettings["centerip"].ToString()))
            {
                //从本地获取ukeycode存储到全局变量和获取webservice连接地址
                getClientInfo();
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(2000, "进度提示", "版本检测...", ToolTipIcon.Info);
                // Runs after getClientInfo because it reads CupdateUrl; when an update is found,
                // the process ends here and the login page is never loaded.
                AutoUpdate();
                web.Navigate(webUrl + ConfigurationSettings.AppSettings["loginurl"].ToString());
            }
            else
            {
                MessageBox.Show("Error:QG048 系统无法到达服务器!请检查网络环境", "示例平台-提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                System.Environment.Exit(Environment.ExitCode);
                System.Windows.Forms.Application.Exit();
            }
            //获取用户名 
            txtPassword.Enabled = false;
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire only once; any retries happen inside uNameLoad.
            timer1.Stop();
            uNameLoad();
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the password box submits, the same as clicking the login panel.
            if (e.KeyChar == '\r')
            {
                winLogin();
            }
        }

        private void pan_login_Click(object sender, EventArgs e)
        {
            winLogin();
        }

        private void pan_exit_Click(object sender, EventArgs e)
        {
                // Exits only after the user confirms in CloseSystem.
                CloseSystem();
        }

        /// <summary>
        /// 获取用户名 
        /// </summary>
        private void uNameLoad()
        {
            // uid takes the key code read earlier by getClientInfo, and a fresh random code is
            // read from the removable drive.
            uid = keycode;
            UsRandNumber = getRandCode();//获取随机码
            string u = "";
            string ermg = "";
            try
            {
                if (VPN.GetVPN().TestConnection(ConfigurationSettings.AppSettings["centerip"].ToString()))
                {
                    // The script runs before the empty-value check below, so a missing key or
                    // random code is reported as Error:000 whatever the page returns.
                    u = web.Document.InvokeScript("GetUName", new object[] { uid, UsRandNumber }).ToString();
                    if (uid == "" || UsRandNumber == "")
                    {
                        ermg = "Error:000 \r用户文件无效,请检查key是否有误!";
                    }
                    else if (u == "wa-error1")
                    {
                        ermg = "Error:001 \r读取信息失败!请检查网络后重新运行平台!";
                    }
                    else if (u == "wa-error2")
                    {
                        ermg = "Error:002 \r加载用户信息失败,用户对应的key随机码无效!";
                    }
                    else if (u == "wa-error3")
                    {
                        ermg = "Error:003 \r无法找到用户信息";
                    }
                    else if (u == "wa-error4")
                    {
                        ermg = "Error004: \r用户被锁定,请联系客服";
                    }
                    else if (u == "wa-error5")
                    {
                        ermg = "Error:005 \r用户已被删除,请联系客服";
                    }
                    else
                    {
                        txtUserName.Text = u;
                        txtPassword.Enabled = true;
                        txtPassword.Focus();
                        pan_login.Enabled = true;
                    }
                }
                else
                {
                    // Answering Yes calls uNameLoad again recursively. The inner call shows its
                    // own errors, while this frame's ermg stays empty, so the failure is not
                    // reported twice.
                    if (MessageBox.Show("Error:046 \r  连接服务器超时,是否重试?", "连接失败", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        uNameLoad();
                    }
                    else
                    {
                        ermg = "Error:046 \r 无法连接vpn服务器!请稍后重启应用程序! ";
                    }
                }
            }
            catch (Exception)
            {
                // Reached when Document is missing or the script returns null, because ToString
                // then throws; the retry works as in the branch above.
                if (MessageBox.Show("Error:047 \r 用户验证超时,是否重试?", "连接超时", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    uNameLoad();
                }
                else
                {
                    ermg = "Error:047 \r 连接异常无法验证用户有效性!请稍后重启应用程序! ";
                }
            }

            // Any collected message is shown, and then the application exits.
            if (ermg != "")
            {
                MessageBox.Show(ermg, "用户错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                System.Windows.Forms.Application.Exit();
            }
        }

        private void winLogin()
        {
            // An empty or all-space password is rejected without any server call.
            if (txtPassword.Text.Trim() != "")
            {
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(3000, "进度提示", "验证中...", ToolTipIcon.Info);
                // Repeats the hardware check, so a key or disc removed after the form loaded
                // blocks the login.
                String islogin = queryCadreuserById();
                if (islogin.Equals("YES"))
                {
                    // Only the exact reply "success:1" counts as success; the uid, the trimmed
                    // password and the random code from uNameLoad are sent.
                    string resultValue = web.Document.InvokeScript("Go", new object[] { uid, txtPassword.Text.Trim(), UsRandNumber }).ToString();
                    if (resultValue == "success:1")
                    {
                        TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(3000, "进度提示", "平台已加载", ToolTipIcon.Info);
                        //登录成功
                        this.Visible = false;
                        //加密账号与密码
                        string userName = FileEncrypt.EncryptDES(txtUserName.Text.Trim().Replace(",", ""), "<DES_KEY_USER>");
                        // Commas are removed from both values before DES encryption.
                        string passwordCode = FileEncrypt.EncryptDES(txtPassword.Text.Trim().Replace(",", ""), "<DES_KEY_USER>");
                        try
                        {
                            // WebForm gets the same browser and session. If creating or showing it
                            // throws, the login form becomes visible again.
                            WebForm webForm = new WebForm(webUrl + ConfigurationSettings.AppSettings["sysmanurl"].ToString(),web);//系统云
                            webForm.Show();
                            this.Visible = false;//主页隐藏
                            this.ShowInTaskbar = false;
                            
                        }
                        catch
                        {
                            this.Visible = true;//系统页面未能打开,登录页重新显示
                            MessageBox.Show("服务器异常,稍后重试001", "系统异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else//验证不通过
                    {
                        TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(3000, "进度提示", "验证失败!请重新验证", ToolTipIcon.Info);
                        // Only a wrong-password reply (101) clears the password box; every
                        // unrecognised reply falls through to Error:109.
                        if (resultValue == "wa-error:101")
                        {
                            MessageBox.Show("Error:101 \r        密码错误,请重新输入", "验证失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            txtPassword.Text = "";
                        }
                        else if (resultValue == "wa-error:102")
                        {
                            MessageBox.Show("Error:102 \r\r      网络通信错误,请确认是否通过正常方式启动程序!", "网络错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (resultValue == "wa-error:100")
                        {
                            MessageBox.Show("Error:100 \r\r      系统异常,请重新运行程序", "系统异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show("Error:109 \r        web服务器异常,稍后重试002", "系统异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Error:678  \r\r      无法找到有效的key", "系统异常", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }
            else
            {
                MessageBox.Show("密码不能为空!", "验证失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Static, so it can be called without a login form instance; the application exits only on
        /// Yes.
        /// </summary>
        public static void CloseSystem()
        {
            DialogResult dr = MessageBox.Show("确认退出示例云管理系统？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// 从u盘中获取用户唯一标识UID
        /// </summary>
        /// <returns></returns>
        public string getUserNumber()
        {
            // Scans every removable drive except A: for udi_file.prc and keeps its last line. If
            // several drives hold the file, the last one enumerated wins. When no file is found,
            // an empty string is still passed to DecryptDES.
            string uid = "";
            StreamReader f2 = null;
            DriveInfo[] s = DriveInfo.GetDrives();
            foreach (DriveInfo drive in s)
            {
                if (drive.DriveType == DriveType.Removable && !drive.Name.Substring(0, 1).Equals("A"))
                {
                    string fileUrl = drive.Name + "\\udi_file.prc";
                    if (File.Exists(fileUrl))
                    {
                        f2 = new StreamReader(fileUrl);
                        // Each read overwrites uid, so only the last line of the file is used.
                        while (!f2.EndOfStream)
                        {
                            uid = f2.ReadLine().Trim();
                        }
                        f2.Close();
                    }
                }
            }
            return FileEncrypt.DecryptDES(uid, "<DES_KEY_A>");
        }

        /// <summary>
        /// 从u盘中获取用户随机码
        /// </summary>
        /// <returns></returns>
        public string getRandCode()
        {
            // Same drive scan as getUserNumber, but it reads rand_file.dps and decrypts with its
            // own key; the result is the random code sent to both page scripts.
            string randcode = "";
            StreamReader f2 = null;
            DriveInfo[] s = DriveInfo.GetDrives();
            foreach (DriveInfo drive in s)
            {
                if (drive.DriveType == DriveType.Removable && !drive.Name.Substring(0, 1).Equals("A"))
                {
                    string fileUrl = drive.Name + "\\rand_file.dps";
                    if (File.Exists(fileUrl))
                    {
                        f2 = new StreamReader(fileUrl);
                        while (!f2.EndOfStream)
                        {
                            randcode = f2.ReadLine().Trim();
                        }
                        f2.Close();
                    }
                }
            }
            return FileEncrypt.DecryptDES(randcode, "<DES_KEY_B>");
        }

        /// <summary>
        /// 从u盘中获取转码
        /// </summary>
        /// <returns></returns>
        public string getUSBKEY()
        {
            // Same scan, but for keycode_file.dps; the decrypted value is sent to the web service
            // and becomes uid.
            string keycode = "";
            StreamReader f2 = null;
            DriveInfo[] s = DriveInfo.GetDrives();
            foreach (DriveInfo drive in s)
            {
                if (drive.DriveType == DriveType.Removable && !drive.Name.Substring(0, 1).Equals("A"))
                {
                    string fileUrl = drive.Name + "\\keycode_file.dps";
                    if (File.Exists(fileUrl))
                    {
                        f2 = new StreamReader(fileUrl);
                        while (!f2.EndOfStream)
                        {
                            keycode = f2.ReadLine().Trim();
                        }
                        f2.Close();
                    }
                }
            }
            return FileEncrypt.DecryptDES(keycode, "<DES_KEY_C>");
        }

        /// <summary>
        /// 检查USBKEY并读取光驱中的设备标识,判断是否为有效的ukey用户
        /// </summary>
        public string queryCadreuserById()
        {
            // Returns "YES" only when both the USB hub check and the CD-ROM marker check pass;
            // otherwise it returns the reason text.
            StreamReader f2 = null;
            string keycode = "";
            ///判断当前机器是否已经插入USBKEY并获取与指定USBKEY加密的标识符，防止cadreuser被篡改
            String curUkey = GetCurrentUsbKey();
            // When the USB check fails, its message is returned unchanged and no drives are
            // scanned.
            if (curUkey.Equals("OK"))
            {
                DriveInfo[] s = DriveInfo.GetDrives();
                foreach (DriveInfo drive in s)
                {
                    // Only CD-ROM drives are scanned, and the last line of cqtemp.orgx on the last
                    // matching drive is kept.
                    if (drive.DriveType == DriveType.CDRom && !drive.Name.Substring(0, 1).Equals("A"))
                    {
                        string fileUrl = drive.Name + "\\cqtemp.orgx";
                        if (File.Exists(fileUrl))
                        {
                            f2 = new StreamReader(fileUrl);
                            while (!f2.EndOfStream)
                            {
                                keycode = f2.ReadLine().ToString().Trim();
                            }
                            f2.Close();
                        }
                    }
                }
                // The decrypted text must equal the fixed marker exactly; the keycode variable is
                // then reused to hold the return value.
                if (FileEncrypt.DecryptDES(keycode, "<DES_KEY_DISK>").Equals("GBPXV10WJSYS030919"))
                {
                    keycode = "YES";
                }
                else
                {
                    keycode = "当前设备不正确,请接入正确的USBKEY!";
                }
            }
            else
            {
                keycode = curUkey;
            }
            return keycode;
        }

        /// <summary>
        /// 查看可用ukey
        /// </summary>
        public string GetCurrentUsbKey()
        {
            // There are three outcomes: "OK" when a hub matches, the default message when hubs
            // exist but none match, and a no-device message when no hub entries were found.
            string result = "当前设备不是有效的设备,请接入正确的USBKEY!";
            string uid = getUID();
            if (uid != "")
            {
                // getUID leaves a trailing ';', so the last split entry is empty; it never
                // matches, because ukeyCode is not empty.
                string[] strkey = uid.Split(';');
                for (int i = 0; i < strkey.Length; i++) //循环遍历本机所有USBKEY
                {
                    if (strkey[i].IndexOf(ukeyCode) >= 0)
                    {
                        result = "OK";
                        break;
                    }
                }
            }
            else
            {
                result = "未能找到有效的设备。请接入USBKEY!";
            }

            return result.Trim();
        }

        /// <summary>
        /// 获取u盘
        /// </summary>
        /// <returns></returns>
        public string getUID()
        {
            string sUSBcapacity = "";
            // Lists USB hubs through WMI and returns each qualifying identifier followed by ';',
            // for example "first;second;" for two hubs.
            ManagementObjectSearcher MOS = new ManagementObjectSearcher("Select   *   From   Win32_USBHub");
            foreach (ManagementObject mo in MOS.Get())
            {
                string path = mo.Path.RelativePath;
                // The relative path has the form Win32_USBHub.DeviceID="…", so splitting on the
                // quote character leaves the identifier at index 1.
                string[] PortInfo = path.Split('"');
                string usbinfo = PortInfo[1];
                // Entries without the escaped "USB\\VID_" prefix are skipped.
                if (usbinfo.StartsWith("USB\\\\VID_")) sUSBcapacity += usbinfo + ";";
            }

            // The searcher is disposed, but the individual ManagementObject instances are not.
            MOS.Dispose();
            return sUSBcapacity.Trim();
        }

        private void getClientInfo()
        {
            // Fills keycode, CupdateUrl and webUrl. Each of its three failures (TK001, TK002,
            // TK003) shows a message and exits the process.
            if (VPN.GetVPN().TestConnection(ConfigurationSettings.AppSettings["centerip"].ToString()))
            {
                WebStarToken.ClientWebService server = new WebStarToken.ClientWebService();
                try
                {

                    keycode = getUSBKEY();
                    // The USB key code is sent with a fixed access key; the reply is expected to
                    // be "updateBase,webBase".
                    string clientinfo = server.getClientInfo(keycode, "<CLIENT_ACCESS_KEY>");
                    if (clientinfo != "")
                    {
                        // For example, the reply "p,q" gives CupdateUrl "pAutoClient/" and webUrl
                        // "q". Parts beyond the second are ignored. A reply without a comma throws
                        // at cinfo[1], which the catch below reports as TK002.
                        string[] cinfo = clientinfo.Split(',');
                        CupdateUrl = cinfo[0] + "AutoClient/";
                        webUrl = cinfo[1];
                    }
                    else
                    {
                        MessageBox.Show("Error:TK003 \r 获取ukey相关信息失败,请重试!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        System.Environment.Exit(Environment.ExitCode);
                        System.Windows.Forms.Application.Exit();
                    }
                }
                catch (Exception er)
                {
                    // Catches any failure from the service call, from reading the key file, or
                    // from splitting the reply.
                    MessageBox.Show("Error:TK002 \r 获取ukey相关信息异常,请重试!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.Environment.Exit(Environment.ExitCode);
                    System.Windows.Forms.Application.Exit();
                }
            }
            else
            {
                MessageBox.Show("Error:TK001 \r 无法连接中心端服务器,请检查网络连接后重试!", "网络异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Environment.Exit(Environment.ExitCode);
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// 更新软件
        /// </summary>
        public void AutoUpdate()
        {
            try
            {
                // The local update list lives in the application's startup folder.
                string appPath = Application.StartupPath + "\\UpdateList.xml";
                string newUpdateListFile = string.Empty;
                try
                {
                    // If the local list cannot be loaded, the form closes and the update check
                    // stops.
                    updaterXmlFiles = new XmlFiles(appPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("配置文件出错!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }

                //更新文件存放路径  
                updateUrl = updaterXmlFiles.GetNodeValue("//Url");
                //修改本地更新配置文件路径
                if (updateUrl != CupdateUrl)
                {
                    XmlDocument updaterXmlDoc = new XmlDocument();
                    updaterXmlDoc.Load(appPath);
                    XmlNode updateXmlNode = updaterXmlDoc.SelectSingleNode("//Url");
                    updateXmlNode.InnerText = CupdateUrl;
                    updaterXmlDoc.Save(appPath);
                }

                AppUpdater updater = new AppUpdater();
                // CupdateUrl already ends in '/', so "pAutoClient/" becomes
                // "pAutoClient//UpdateList.xml".
                updater.UpdaterUrl = CupdateUrl + "/UpdateList.xml";//线上配置文件网络路径
                try
                {
                    // The download folder is built from the TEMP variable and the Application
                    // node's applicationId attribute; for example, id "7" gives %Temp%\_7_y_x_m_\.
                    tempUpdatePath = System.Environment.GetEnvironmentVariable("Temp") + "\\_" + updaterXmlFiles.FindNode("//Application").Attributes["applicationId"].Value + "_y_x_m_\\";
                    updater.DownAutoUpdateFile(tempUpdatePath);
                }
                catch
                {
                    MessageBox.Show("与服务器连接失败,操作超时!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                    return;
                }

                Hashtable hashtable = new Hashtable();
                // If no list was downloaded, the method returns without checking for updates, and
                // loading continues to the login page.
                newUpdateListFile = tempUpdatePath + "\\UpdateList.xml";
                if (!File.Exists(newUpdateListFile))
                {
                    return;
                }
                //CheckForUpdate:检查配置文件中是否有更新，并返回是否强制更新
                availableUpdate = updater.CheckForUpdate(newUpdateListFile, appPath, out hashtable);
                if (availableUpdate > 0)
                {
                    System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath.Trim() + "\\AutoUpdate.exe");
                    System.Environment.Exit(Environment.ExitCode);
                }

            }
            catch (System.Exception e)
            {
                MessageBox.Show("与服务器连接错误");
                System.Windows.Forms.Application.Exit();
            }
        }








    }
}
