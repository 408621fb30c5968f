using System;
using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// This enumeration defines the bit values for the General Purpose Flags field in zip headers.
	/// </summary>
	[Flags]
	[ComVisible(true)]
	public enum GeneralBitFlags
	{	
		/// <summary>
		/// Bit 0 of the general flags field indicates that the entry is encrypted.
		/// </summary>
		Encrypted      = 1,
		
		/// <summary>
		/// Reserved by PKware for enhanced compression.
		/// </summary>
		ReservedPKware4 = 1 << 4,
		
		/// <summary>
		/// Used when encrypting the Central Directory to indicate selected data values in the Local Header are masked to
		/// hide their actual values.
		/// </summary>
		/// <remarks>
		/// See the section describing the Strong Encryption Specification for details.
		/// </remarks>
		HeaderMasked = 1 << 13,
		
		/// <summary>
		/// Bit 5 is described in the Zip File format specification as being reserved for use by PKware for compressed patch data 
		/// This is not currently supported by the library.
		/// </summary>
		Patched = 1 << 5,
		
		/// <summary>
		/// Bit 6 if set indicates that strong encryption as defined in PKware's Strong Encryption Specification is used.
		/// </summary>
		StrongEncryption = 1 << 6,
		
		/// <summary>
		/// Reserved by PKware - 7.
		/// </summary>
		Unused7 = 1 << 7,
		
		/// <summary>
		/// Reserved by PKware - 8.
		/// </summary>
		Unused8 = 1 << 8,
		
		/// <summary>
		/// Reserved by PKware - 9.
		/// </summary>
		Unused9 = 1 << 9,
		
		/// <summary>
		/// Reserved by PKware - 10
		/// </summary>
		Unused10 = 1 << 10,
		
		/// <summary>
		///  Bit 11 is the Language Encoding flag (EFS).  If this bit is set, the filename and 
		///  comment fields for this file must be encoded using UTF-8.
		/// </summary>
		UnicodeText     = 1 << 11,
		
		/// <summary>
		/// Reserved by PKware for enhanced compression - bit 12
		/// </summary>
		EnhancedCompress = 1 << 12,
		
		/// <summary>
		/// Reserved by PKware for alternate streams
		/// </summary>
		ReservedPkware14 = 1 << 14,
			
		/// <summary>
		///  Reserved by PKWARE for pkzip central directory encryption.
		/// </summary>
		ReservedPkware15 = 1<< 15,
		
		/// <summary>
		/// Mask to use when checking for method indications.
		/// Reserved by PKware for pkzip central directory encryption.
		/// </summary>
		Method        = (1 << 1) | (1 << 2),
		
		/// <summary>
		/// Bit 3 if set indicates a trailing data desciptor is appended to the entry data.
		/// </summary>
		Descriptor          = 8
	}
}
