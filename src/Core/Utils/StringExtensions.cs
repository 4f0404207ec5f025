using System.Security.Cryptography;
using System.Text;

namespace Core.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// MD5 of the UTF-8 bytes as 32 lower-case hex digits.
		/// </summary>
		public static string CalculateMD5Hash(this string input)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));

			StringBuilder sb = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}

			return sb.ToString();
		}
	}
}
