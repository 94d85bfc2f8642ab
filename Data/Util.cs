/*
 * Hashes a password with MD5 and returns the digest as lowercase hex text.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Data
{
    public class Util
    {
        public static string EncodePassword(string originalPassword)
        {
            string pwd = string.Empty;
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
             
                // Bytes come from Encoding.Default, the system code page, so non-ASCII input can
                // hash differently across systems. The result is 32 hex digits, or "" if anything
                // throws, including null input.
                byte[] encodedBytes = md5.ComputeHash( Encoding.Default.GetBytes(originalPassword));
                foreach (byte b in encodedBytes)
                {
                    pwd += string.Format("{0:x2}", b);
                }
                md5.Clear();
            }
            catch (Exception ex)
            {
            }
            return pwd;
        }


    }
}
