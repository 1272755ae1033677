/*
 * Holds one tray icon, created lazily and made visible at once with the login form's icon.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrateVel.notifyIcon
{
    /// <summary>
    /// 托盘图标,用于显示进度提示
    /// </summary>
    public class TokenNotifyIcon
    {
        private static TokenNotifyIcon tni;
        public NotifyIcon notifyIcon1 = new NotifyIcon();

        public static TokenNotifyIcon GetTokenNotifyIcon()
        {
            // Later calls return the first instance; the public constructor still allows others to
            // be made.
            if (tni == null)
                tni = new TokenNotifyIcon();
            return tni;
        }

        public TokenNotifyIcon()
        {
            // The icon is read from PrivovexLogin's resources under the key $this.Icon.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrivovexLogin));
            notifyIcon1.Icon = (Icon)resources.GetObject("$this.Icon");
            notifyIcon1.Visible = true;
        }
    }
}
