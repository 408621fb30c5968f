namespace ICSharpCode.SharpZipLib.Checksum {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Interface to compute a data checksum used by checked input/output streams.
	/// </summary>
	[ComVisible(true)]
	public interface IChecksum
	{
		/// <summary>
		/// Resets the data processed so far
		/// </summary>
		void Reset();
		
		/// <summary>
		/// Current checksum value
		/// </summary>
		long Value { get; }

		/// <summary>
		/// Updates current checksum with a byte value
		/// </summary>
		/// <param name="bval">
		/// The byte value to add
		/// </param>
		/// <remarks>
		/// The low byte of the int value is added to the checksum.
		/// This allows single bytes to be streamed along with byte arrays
		/// Update(byte[]) updates a chunk in a time.
		/// </remarks>
		void Update(int bval);

		/// <summary>
		/// Updates current checksum with an array of bytes.
		/// </summary>
		/// <param name="buffer">
		/// The source of the data to update with
		/// </param>
		void Update(byte[] buffer);

		/// <summary>
		/// Update Checksum based on a portion of an array of bytes
		/// </summary>
		/// <param name="segment">
		/// The segment containing the data to update with
		/// </param>
		void Update(ArraySegment<byte> segment);
	}
}
