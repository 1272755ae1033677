/*
 * Runs one update pass: reads the server base URL from the local list, downloads the server list
 * to a temp folder, downloads every file found newer into the application folder, adopts the
 * server list as the new local list, then starts DrateVel.exe. Any failure shows a message and
 * ends without starting it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace AutoUpdate
{
    static class Program
    {
        /// <summary>
        /// 下载比本地新的文件,以服务器列表替换本地列表,然后重新启动DrateVel.exe
        /// </summary>
        [STAThread]
        static void Main()
        {
            string appPath = Application.StartupPath;
            string localListFile = Path.Combine(appPath, "UpdateList.xml");
            try
            {
                XmlFiles localXmlFiles = new XmlFiles(localListFile);
                string updateUrl = localXmlFiles.GetNodeValue("//Url");
                string tempUpdatePath = Path.Combine(Path.GetTempPath(), "_" + localXmlFiles.FindNode("//Application").Attributes["applicationId"].Value + "_y_x_m_");
                AppUpdater updater = new AppUpdater();
                // The Url node text is joined by plain concatenation here and below, so it must
                // end with a slash.
                updater.UpdaterUrl = updateUrl + "UpdateList.xml";
                updater.DownAutoUpdateFile(tempUpdatePath);
                string serverListFile = Path.Combine(tempUpdatePath, "UpdateList.xml");
                Hashtable updateFiles;
                updater.CheckForUpdate(serverListFile, localListFile, out updateFiles);
                using (WebClient client = new WebClient())
                {
                    foreach (string name in updateFiles.Keys)
                    {
                        client.DownloadFile(updateUrl + name, Path.Combine(appPath, name));
                    }
                }
                // The local list is replaced only after every download has succeeded, so a failed
                // pass is retried in full on the next run.
                File.Copy(serverListFile, localListFile, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("更新失败:" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Process.Start(Path.Combine(appPath, "DrateVel.exe"));
        }
    }
}
