using System.Runtime.InteropServices;

using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Identifies how files and directories are updated in an archive
	/// </summary>
	[ComVisible(true)]
	public enum FileUpdateMode
	{
		/// <summary>
		/// Perform complete updates when zipping.  This means existing archives are read and then updated.
		/// This method allows non-stream strategies to be used but is slower and requires scratch space on disk.
		/// </summary>
		Safe,

		/// <summary>
		/// Perform direct updates on streaming based archives where ever possible.
		/// This is significantly faster than the Safe option but may be unsuitable
		/// for users of non-stream based strategies.
		/// </summary>
		Direct,
	}
}
