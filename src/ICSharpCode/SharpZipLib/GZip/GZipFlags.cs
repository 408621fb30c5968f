using System;
using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.GZip
{
	/// <summary>
	/// Gzip flags
	/// </summary>
	[Flags]
	[ComVisible(true)]
	public enum GZipFlags : byte
	{
		/// <summary>
		/// Text flag
		/// </summary>
		FTEXT = 0x1,

		/// <summary>
		/// Header CRC flag
		/// </summary>
		FHCRC = 0x2,

		/// <summary>
		/// Extra fields flag
		/// </summary>
		FEXTRA = 0x4,

		/// <summary>
		/// File name flag
		/// </summary>
		FNAME = 0x8,

		/// <summary>
		/// Comment flag
		/// </summary>
		FCOMMENT = 0x10,
	}
}
