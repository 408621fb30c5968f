using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Tar
{
	/// <summary>
	/// Used whilst writing or reading <see cref="TarEntry"><see cref="TarArchive"></see>'s</see> 
	/// to indicate progress and allow cancellation. 
	/// </summary>
	[ComVisible(true)]
	public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
