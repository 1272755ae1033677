/*
 * DES-encrypts UTF-8 text to Base64 and back; the key's first 8 characters serve as both key and
 * IV, with the default CBC mode and PKCS7 padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DrateVel
{
    /// <summary>
    /// key文件与vpn密码的DES加解密(Base64文本,密钥取前8位)
    /// </summary>
    public class FileEncrypt
    {
        public static string EncryptDES(string encryptString, string encryptKey)
        {
            byte[] input = Encoding.UTF8.GetBytes(encryptString);
            // Example: 用户0001 is 10 UTF-8 bytes, padded to 16, which gives 24 Base64 characters.
            return Convert.ToBase64String(Transform(input, encryptKey, true));
        }

        /// <summary>
        /// 解密,不是有效密文时返回空字符串
        /// </summary>
        public static string DecryptDES(string decryptString, string decryptKey)
        {
            try
            {
                byte[] input = Convert.FromBase64String(decryptString);
                // Empty Base64 gives an empty string without running DES; bad Base64, a short key
                // or, in most cases, a wrong key throw and give an empty string below.
                return input.Length == 0 ? "" : Encoding.UTF8.GetString(Transform(input, decryptKey, false));
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static byte[] Transform(byte[] input, string key, bool encrypt)
        {
            // A key of fewer than 8 characters throws; non-ASCII characters give more than 8
            // bytes, which DES rejects.
            byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                ICryptoTransform transform = encrypt ? des.CreateEncryptor(rgbKey, rgbKey) : des.CreateDecryptor(rgbKey, rgbKey);
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(input, 0, input.Length);
                }
                // Closing the CryptoStream above wrote the padded final block, and ToArray still
                // works on the closed MemoryStream.
                return ms.ToArray();
            }
        }
    }
}
