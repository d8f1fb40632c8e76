using System.Security.Cryptography;
using System.Text;

namespace SelbeRio.Data
{
    public class Crypto
    {
        /// <summary>
        /// HMAC-SHA256 of the data under the secret (both UTF-8), as lowercase hex.
        /// </summary>
        public string SignActivation(string data, string secret)
        {
            byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(data));
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
