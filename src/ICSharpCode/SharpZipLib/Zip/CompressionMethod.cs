using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines compression methods used in a zip entry.
	/// </summary>
	[ComVisible(true)]
	public enum CompressionMethod : int {
		
		/// <summary>
		/// Stored - No actual compression
		/// </summary>
		Stored = 0,
		
		/// <summary>
		/// Deflated - All standard compression
		/// </summary>
		Deflated = 8,
		
		/// <summary>
		/// Deflate64 - Not supported
		/// </summary>
		Deflate64 = 9,
		
		/// <summary>
		/// BZip2 - BZip2 once discarded, then restored as a zip compression method in 2006.
		/// </summary>
		BZip2 = 12,
		
		/// <summary>
		/// LZMA - Not supported
		/// </summary>
		LZMA = 14,
		
		/// <summary>
		/// PPMD - Not supported
		/// </summary>
		PPMd = 98,
		
		/// <summary>
		/// WinZipAES - See http://www.winzip.com/aes_info.htm
		/// </summary>
		WinZipAES = 99,
	}
}
