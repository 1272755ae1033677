/*
 * Downloads the server's update list and compares it, file by file, with the local list.
 * DownAutoUpdateFile must run first so that CheckForUpdate has both lists on disk.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;

namespace AutoUpdate
{
    /// <summary>
    /// 下载服务器的更新文件列表并与本地列表比较版本
    /// </summary>
    public class AppUpdater
    {
        /// <summary>
        /// 服务器UpdateList.xml的网络路径
        /// </summary>
        public string UpdaterUrl { get; set; }

        public void DownAutoUpdateFile(string downpath)
        {
            Directory.CreateDirectory(downpath);
            using (WebClient client = new WebClient())
            {
                // The copy is saved as UpdateList.xml whatever the URL ends in, replacing an
                // earlier copy; a failed download throws.
                client.DownloadFile(UpdaterUrl, Path.Combine(downpath, "UpdateList.xml"));
            }
        }

        /// <summary>
        /// 返回服务器上比本地新(或本地没有)的文件数,updateFileList为文件名与版本
        /// </summary>
        public int CheckForUpdate(string serverXmlFile, string localXmlFile, out Hashtable updateFileList)
        {
            updateFileList = new Hashtable();
            XmlFiles localXmlFiles = new XmlFiles(localXmlFile);
            foreach (XmlNode file in new XmlFiles(serverXmlFile).SelectNodes("//File"))
            {
                string name = file.Attributes["Name"].Value;
                string ver = file.Attributes["Ver"].Value;
                XmlNode localFile = localXmlFiles.SelectSingleNode("//File[@Name='" + name + "']");
                if (localFile == null || new Version(ver) > new Version(localFile.Attributes["Ver"].Value))
                {
                    // A file named twice in the server list makes Add throw.
                    updateFileList.Add(name, ver);
                }
            }
            return updateFileList.Count;
        }
    }
}
