/*
 * Reads and writes key/value pairs in one INI file through the Windows kernel32 private-profile
 * functions. The constructor stores the file path in the public path field, and every read and
 * write uses that field, so reassigning path redirects all later calls.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace AutoUpdate
{
    public class IniFiles
    {
    /// <summary>
    /// Public and mutable; each call reads it afresh, so a new value takes effect on the next read
    /// or write.
    /// </summary>
    public string path;
    /// <summary>
    /// 声明INI文件的写操作函数 WritePrivateProfileString()
    /// </summary>
    [DllImport("kernel32")]
    private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

    /// <summary>
    /// 声明INI文件的读操作函数 GetPrivateProfileString()
    /// </summary>
    [DllImport("kernel32")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    /// <summary>
    /// 类的构造函数，传递INI文件的路径和文件名
    /// </summary>
    /// <param name="INIPath">文件路径</param>
    public IniFiles(string INIPath)
    {
        path = INIPath;
    }

    /// <summary>
    /// 写INI文件
    /// </summary>
    public void IniWritevalue(string Section, string Key, string value)
    {
        // The native call's return value is not checked, so the method gives no sign of whether
        // the value was written.
        WritePrivateProfileString(Section, Key, value, this.path);
    }

    /// <summary>
    /// 读取INI文件
    /// </summary>
    /// <param name="Section">节点名称</param>
    /// <param name="Key">键</param>
    /// <returns>返回key所对应的值，没有找到返回空字符串</returns>
    public string IniReadvalue(string Section, string Key)
    {
        // The buffer and the size passed below are both 255 characters, so longer values come back
        // truncated.
        StringBuilder temp = new StringBuilder(255);
        // An empty string is the default, so a missing file, section or key all read back as "".
        GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
        return temp.ToString();
    }


}
}
