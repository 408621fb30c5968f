using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines encrytion algorithm values to use with AES encryption.
	/// </summary>
	[ComVisible(true)]
	public enum EncryptionAlgorithm {
		/// <summary>
		/// No encryption.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// PKZIP encryption.
		/// </summary>
		PkzipClassic = 1,
		
		/// <summary>
		/// 56 bit DES.
		/// </summary>
		Des = 0x6601,
		
		/// <summary>
		/// 40 bit RC2.
		/// </summary>
		RC2 = 0x6602,
		
		/// <summary>
		/// 192 bit Triple DES.
		/// </summary>
		TripleDes168 = 0x6603,
		
		/// <summary>
		/// 128 bit Triple DES.
		/// </summary>
		TripleDes112 = 0x6609,
		
		/// <summary>
		/// These members continue the same int numbering as those above. Unknown is 0xffff, the
		/// largest value a 16-bit header field can hold.
		/// </summary>
		Aes128 = 0x660e,
		Aes192 = 0x660f,
		Aes256 = 0x6610,
		RC2Corrected = 0x6702,
		Blowfish = 0x6720,
		Twofish = 0x6721,
		RC4 = 0x6801,
		Unknown = 0xffff,
	}
}
