#region Libraries

using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

#endregion

public class CodeGenerator
{
	/// <summary>
	/// 36 characters: the letters A to Z and the digits 0 to 9.
	/// </summary>
	private static readonly char[] availableCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();

	/// <summary>
	/// Draws new codes until one is not in existingCodes; if every code of that length is taken,
	/// this never returns.
	/// </summary>
	public static string Generate (int length, HashSet<string> existingCodes = null)
	{
		// Initialize variables
		RNGCryptoServiceProvider rngCrypto = new RNGCryptoServiceProvider();
		byte[] bits = new byte[length];
		bool generatingCode = true;
		string code = string.Empty;

		while(generatingCode)
		{
			// Get the 'random' bits
			rngCrypto.GetBytes(bits);

			// Convert the bits into a string
			StringBuilder stringBuilder = new StringBuilder();
			foreach(byte bit in bits)
			{
				// With 256 byte values over 36 characters, the first 4 characters come up slightly
				// more often than the rest.
				stringBuilder.Append(availableCharacters[bit % availableCharacters.Length]);
			}
			code = stringBuilder.ToString();

			// If we have a list of used codes stop the while loop if the code doesn't show up
			if(existingCodes != null)
			{
				generatingCode = existingCodes.Contains(code);
			}
			else
			{
				generatingCode = false;
			}
		}
		return code;
	}
}
