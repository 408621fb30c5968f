namespace ICSharpCode.SharpZipLib.Core
{
	using System.Runtime.InteropServices;

	#region ProcessDelegates

	/// <summary>
	/// A delegate invoked during <see cref="FastZip">extract or create</see> zip operations that enables
	/// devlopers to carry out custom processing, logging, or cancelling of the operation. 
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e"><see cref="ScanEventArgs">Event arguments</see>.</param>
	[ComVisible(true)]
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);

	/// <summary>
	/// A delegate invoked during <see cref="FastZip">extract or create</see> processing operations that ,
	/// when called, provides a string indicating current <see cref="FastZip"/> activity.
	/// </summary>
	[ComVisible(true)]
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
	
	/// <summary>
	/// A delegate invoked during <see cref="FastZip">extract or create</see> operations that provides
	/// a string indicating a file operation has completed.
	/// </summary>
	[ComVisible(true)]
	public delegate void CompletedFileHandler (object sender, ScanEventArgs e);
	/// <summary>
	/// A delegate invoked during <see cref="FastZip">extract or create</see> operations that 
	/// provides a string indicating a file operation has failed.
	/// </summary>
	/// <remarks>
	/// A delegate that can display a message for a failure, and whether the operation should continue.
	/// </remarks>
	[ComVisible(true)]
	public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);

	/// <summary>
	/// A delegate invoked during <see cref="FastZip">extract or create</see> operations that provides 
	/// a string indicating a file operation has failed.
	/// </summary>
	/// <remarks>
	/// A delegate that can display a message for a failure, and whether the operation should continue.
	/// </remarks>
	[ComVisible(true)]
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);

	#endregion
}
