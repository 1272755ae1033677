/*
 * Loads an XML file when constructed and offers XPath lookups; GetNodeValue throws when nothing
 * matches, while FindNode returns null.
 */
using System.Xml;

namespace AutoUpdate
{
    /// <summary>
    /// 更新文件列表(UpdateList.xml),无法加载时抛出异常
    /// </summary>
    public class XmlFiles : XmlDocument
    {
        public XmlFiles(string xmlFile)
        {
            Load(xmlFile);
        }

        public string GetNodeValue(string xpath)
        {
            return SelectSingleNode(xpath).InnerText;
        }

        public XmlNode FindNode(string xpath)
        {
            return SelectSingleNode(xpath);
        }
    }
}
