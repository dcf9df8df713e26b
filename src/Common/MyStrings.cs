using System;
using System.Security.Cryptography;
using System.Text;

namespace Stone.Common
{
    /// <summary>
    /// 字符串处理: 密码加密解密
    /// </summary>
    public class MyStrings
    {
        // The same text always gives the same cipher text, so a stored password can be matched
        // in a query.
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Stone.User.Key16");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("Stone.User.IV.16");

        /// <summary>
        /// 加密: Base64 of the AES cipher text of the UTF-8 bytes.
        /// </summary>
        public static string EncryptStr(string str)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(str ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 解密: the reverse of EncryptStr; an empty or unset value gives "".
        /// </summary>
        public static string DecryptStr(string str)
        {
            if (string.IsNullOrEmpty(str)) return "";

            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                byte[] data = Convert.FromBase64String(str);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// The value as text; "" for null or DBNull.
        /// </summary>
        public static string GetString(object value)
        {
            return Convert.ToString(value);
        }
    }
}
