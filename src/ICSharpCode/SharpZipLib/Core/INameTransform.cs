using System.Runtime.InteropServices;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Defines a way of performing filename operations to transfom names from an
	/// external source to an internal source or vice versa.
	/// </summary>
	/// <example>
	/// Converting external (file system names) to internal zip names
	/// <code lang="C#">
	/// string inName = @"C:\Program Files\SharpZipLib\Whatever.dat";
	/// 
	/// // removeDrive is an example of possible user defined method
	/// string slashed = removeDrive(Path.GetFullPath(inName)); 
	/// 
	/// // Now transform the name; the transform instance may have been obtained from the Zip FileModel.
	/// string zipName = transform.TransformFile(slashed);
	/// </code>
	/// The removeDrive method could be defined as follows:
	/// <code lang="C#">
	/// string removeDrive(string name) 
	/// {
	///		if ( (name != null) && (name.Length > 2) ) 
	///		{
	///			if ( (name[0] == '/') || (name[0] == '\') ) 
	///			{
	///				return removeDrive(name.Substring(1));
	///			}
	///			
	///			if ( name[1] == ':' ) 
	///			{
	///				return removeDrive(name.Substring(2));
	///			}
	///		}
	///		return name;
	///	}
	/// </code>
	/// </example>
	[ComVisible(true)]
	public interface INameTransform
	{
		/// <summary>
		/// Given a source name create a transformed one.
		/// </summary>
		/// <param name="name">The source file name or path to transform</param>
		string TransformFile(string name);

		/// <summary>
		/// Given a source directory name create a transformed one.
		/// </summary>
		/// <param name="name">The source directory name or path to transform</param>
		string TransformDirectory(string name);
	}
}
