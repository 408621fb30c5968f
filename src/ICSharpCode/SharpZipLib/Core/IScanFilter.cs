using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Scanning filters support filtering of names.
	/// </summary>
	/// <exmaple>Scanning filters are used by <see cref="FileSystemScanner"/>.
	///	They are more flexible than using <see cref="IScanFilter"/> alone as they allow addition and removal 
	///	of individual filters as described <see cref="PathFilter">here</see>.
	///	</exmaple>
	[ComVisible(true)]
	public interface IScanFilter
	{
		/// <summary>
		/// Test a name of a file to see if it matches the filter.
		/// </summary>
		/// <param name="name">The name to test.</param>
		/// <returns>True if the name matches, false otherwise.</returns>
		/// <exception cref="System.IO.FileNotFoundException">The path passed doesn't exist</exception>
		bool IsMatch(string name);
	}
}
