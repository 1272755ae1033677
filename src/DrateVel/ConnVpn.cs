/*
 * Fetches VPN credentials for a token and session id from one of two web services, stores them on
 * the shared VPN object, then recreates and dials the VPN and polls until it answers. ConnCGCQ and
 * Conn12371 differ only in the service called, the error-code prefix, the connection-name prefix
 * and the tray text. Each first runs its getClientInfo step, which either fills VPN.GetVPN() or
 * shows an error and exits the process. ContectVpn then polls the link and, if it stays down,
 * offers the user a retry or exits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Configuration;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using DrateVel.notifyIcon;
using System.Xml.Serialization;
using ThreeSystems;
using DrateVel.WebStar12371;
using DrateVel.WebStarQGCQ;
namespace DrateVel
{
    public class ConnVpn:Form
    {
        /// <summary>
        /// Shared instance handed out by GetConnVpn, created on the first call.
        /// </summary>
        private static ConnVpn cvpn;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "ConnVpn";
        }

        /// <summary>
        /// Returns the same form on every call, constructing it only when none exists yet.
        /// </summary>
        public static ConnVpn GetConnVpn()
        {
            if (cvpn == null)
                cvpn = new ConnVpn();
            return cvpn;
        }


        public ConnVpn()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Credentials must be loaded into the VPN object before CreateVPN runs. If
        /// TestConnection() returns false, nothing further happens and no message is shown.
        /// </summary>
        public void ConnCGCQ(string token,string sid)
        {
            getClientInfoqgcq(token,  sid);
            
            VPN vpn = VPN.GetVPN();
            //连接当前vpn
            if (vpn.TestConnection())
            {
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.Visible=true;
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.Text = "12371党建云--服务群众工作信息管理";
                // Any existing connection is dropped before CreateVPN so the connection is rebuilt
                // with the newly fetched credentials and name.
                vpn.DisconnectFromVPN();
                vpn.CreateVPN();
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(2000, "进度提示", "群工专用通道建立中...", ToolTipIcon.Info);
                ContectVpn();
            }
           
        }

        public void Conn12371(string token, string sid)
        {
            getClientInfo12371(token, sid);
            
            VPN vpn = VPN.GetVPN();
            //连接当前vpn
            if (vpn.TestConnection())
            {
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.Visible=true;
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.Text = "12371党建云--党务管理";
                vpn.DisconnectFromVPN();
                vpn.CreateVPN();
                TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(2000, "进度提示", "12371专用通道建立中...", ToolTipIcon.Info);
                ContectVpn();
            }
        }

         
        /// <summary>
        /// Continues only if the address in the centerip app setting answers. Each failure path
        /// shows its own QG error code and ends the process, so a caller that gets control back can
        /// rely on the VPN fields being set.
        /// </summary>
        private void getClientInfoqgcq(string token,  string sid)
        {
            if (VPN.GetVPN().TestConnection(ConfigurationSettings.AppSettings["centerip"].ToString()))
                {
                    ClientWebService server = new ClientWebService();
                   
                    try
                    {
                        
                        string vm = server.getClientInfoDJY(token, sid);
                        if (vm != "")
                        {
                            // The reply is comma separated. Fields 0 and 1 are unused, 2 is the
                            // address to ping, 3 the user name, 4 the encrypted password, 5 the
                            // server address and 6 the suffix of the connection name. A reply with
                            // fewer than seven fields throws, and the catch below reports it as
                            // QG002.
                            string[] sArray = vm.Split(',');
                            VPN.GetVPN().IPToPing = sArray[2];
                            VPN.GetVPN().UserName = sArray[3];
                            // The password arrives encrypted and is DES-decrypted with a fixed key
                            // before being stored.
                            VPN.GetVPN().Password = FileEncrypt.DecryptDES(sArray[4], "CHANGEME");
                            VPN.GetVPN().VpnServerIP = sArray[5];


                            VPN.GetVPN().VPNConnectionName = "示例群工平台虚拟专网[" + sArray[6] + "]";
                        }
                        else
                        {
                            // An empty reply counts as a failed lookup and ends the process.
                            MessageBox.Show("Error:QG003 \r 获取用户相关信息失败,请重试!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Environment.Exit(Environment.ExitCode);
                            Application.Exit();

                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error:QG002 \r 获取用户相关信息异常,请重试!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Environment.Exit(Environment.ExitCode);
                        Application.Exit();
                    }
                }
                else
                {
                    MessageBox.Show("Error:QG001 \r 无法连接群工中心端服务器,请检查网络连接后重试!", "网络异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                }
         
        }
        /// <summary>
        /// Same flow as getClientInfoqgcq, but it calls PartyManagement, uses CQ error codes and a
        /// different connection-name prefix.
        /// </summary>
        private void getClientInfo12371(string token, string sid)
        {
                if (VPN.GetVPN().TestConnection(ConfigurationSettings.AppSettings["centerip"].ToString()))
                {
                    PartyManagement pm = new PartyManagement();

                    try
                    {

                        string vm = pm.getClientInfo(token, sid);
                        if (vm != "")
                        {
                            string[] sArray = vm.Split(',');
                            VPN.GetVPN().IPToPing = sArray[2];
                            VPN.GetVPN().UserName = sArray[3];
                            VPN.GetVPN().Password = FileEncrypt.DecryptDES(sArray[4], "CHANGEME");
                            VPN.GetVPN().VpnServerIP = sArray[5];


                            VPN.GetVPN().VPNConnectionName = "12371虚拟专网[" + sArray[6] + "]";
                           
                        }
                        else
                        {
                            MessageBox.Show("Error:CQ003 \r 获取用户相关信息失败,请重试!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Environment.Exit(Environment.ExitCode);
                            Application.Exit();

                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error:CQ002 \r 获取用户相关信息失败!", "获取异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Environment.Exit(Environment.ExitCode);
                        Application.Exit();
                    }
                }
                else
                {
                    MessageBox.Show("Error:CQ001 \r 无法连接中心端服务器,请检查网络连接后重试!", "网络异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                }
         
        }
        /// <summary>
        /// Blocks the calling thread while polling the VPN link, then either returns, retries or
        /// exits the process.
        /// </summary>
        public void ContectVpn()
        {
            
                // Passes 0 to 4 each poll once, with a 500 ms sleep after a failed poll. Pass 5
                // runs only when all five polls failed, about 2.5 s in total.
                for (int n = 0; n < 6;n++)
                {
                    
                    if (n < 5)
                    {

                            if (VPN.GetVPN().TestVpnConnection())
                        {
                            // Setting n to 6 lets the loop's n++ make it 7, so the n < 6 test ends
                            // the loop and the timeout branch is skipped.
                            n=6;
                        }

                        else
                        {
                            Thread.Sleep(500);
                        }
                    }
                    else
                    {
                        TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(2000,"异常提示","在指定时间内无法连接服务器，可能是本机网络或是key中用户配置文件出错造成,请确认后重试!",ToolTipIcon.Info);

                        // On Yes, the connection is recreated and ContectVpn calls itself for a
                        // fresh round of five polls. When that call returns, n goes from 5 to 6
                        // and this loop ends.
                        if (MessageBox.Show("在指定时间内无法连接服务器,是否重新连接", "连接超时", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            TokenNotifyIcon.GetTokenNotifyIcon().notifyIcon1.ShowBalloonTip(2000, "进度提示", "正在进行重新连接...", ToolTipIcon.Info);
                               

                                
                            VPN.GetVPN().CreateVPN();
                            ContectVpn();
                        }
                        else
                        {
                            MessageBox.Show("无法到达服务器,请检查网络或key中配置文件是否正确", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);                           
                            // On No, the half-built connection is torn down before the process
                            // exits.
                            VPN.GetVPN().DisconnectFromVPN();
                            Environment.Exit(Environment.ExitCode);
                            Application.Exit();
                        }
                    }
                }
            
        }
    }
}
