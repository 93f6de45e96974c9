/*
 * Computes the SHA-1 of a string's UTF-8 bytes and writes it as lowercase hex. The 20 hash bytes
 * become 40 characters, two per byte, through the x2 format.
 */
using System.Security.Cryptography;
using System.Text;

namespace Scripts.Utilities
{
    public static class HashUtil
    {
        /// <summary>
        /// The SHA-1 of the text's UTF-8 bytes as 40 lowercase hex digits.
        /// </summary>
        public static string GetSha1HashData(string data)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(data));
                // The capacity is exactly two characters per byte, 40 for SHA-1.
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    builder.Append(hash[i].ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}
