/*
 * Each method passes the page's token and sid unchanged to the object ConnVpn.GetConnVpn returns
 * and gives nothing back to the script.
 */
using System.Runtime.InteropServices;

namespace DrateVel
{
    /// <summary>
    /// 页面脚本通过window.external调用的客户端对象
    /// </summary>
    [ComVisible(true)]
    public class ServerJsToClient
    {
        public void Conn12371(string token, string sid)
        {
            ConnVpn.GetConnVpn().Conn12371(token, sid);
        }

        public void ConnCGCQ(string token, string sid)
        {
            ConnVpn.GetConnVpn().ConnCGCQ(token, sid);
        }
    }
}
