namespace log4net.Util
{
    using System;
    using System.Text;
    using System.IO;

    using log4net.Core;

    /// <summary>
	/// CountingQuietTextWriter is a {cref:QuietTextWrite} writer that can count 
	/// the number of bytes that have been output.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <see cref="CountingQuietTextWriter"/> wraps a <see cref="TextWriter"/>
	/// that it writes to, ignoring any exceptions that are thrown. It is useful
	/// when using a <see cref="TextWriter"/> in a context where exceptions
	/// are not to be propagated.
	/// </para>
	/// <para>
	/// In addition this writer counts the number of bytes that
	/// have been written.
	/// </para>
	/// </remarks>
	public class CountingQuietTextWriter : QuietTextWriter
	{
        #region Private Instance Fields
		/// <summary>
		/// the total number of bytes that have been written
		/// </summary>
		private long m_countBytes;
		#endregion // Private Instance Fields

        #region Public Instance Constructors
		/// <summary>
		/// Create a new CountingQuietTextWriter using a <see cref="TextWriter"/> 
		/// and <see cref="IErrorHandler"/>
		/// </summary>
		/// <param name="writer">the writer to actually write to</param>
		/// <param name="errorHandler">the error handler to report error to</param>
		/// <remarks>
		/// <para>
		/// Create a new CountingQuietTextWriter using a <see cref="TextWriter"/> 
		/// and <see cref="IErrorHandler"/>.
		/// </para>
		/// </remarks>
		public CountingQuietTextWriter(TextWriter writer, IErrorHandler errorHandler) : base(writer, errorHandler)
		{
			// The count covers only bytes written through this instance, not anything the wrapped
			// writer held before.
			m_countBytes = 0;
		}
        #endregion // Public Instance Constructors

        #region Override Implementation of TextWriter
		/// <summary>
		/// Writes a character to the underlying writer and counts the number of bytes written.
		/// </summary>
		/// <param name="value">the char to write</param>
		/// <remarks>
		/// <para>
		/// Writes a character to the underlying writer and counts the number of bytes written.
		/// </para>
		/// </remarks>
		public override void Write(char value)
		{
			try 
			{
				base.Write(value);
				// The count grows only if base.Write returns without throwing. Bytes are measured
				// with this writer's Encoding, e.g. "é" counts 2 in UTF-8 and 1 in a single-byte
				// code page.
				m_countBytes += Encoding.GetByteCount(new char[]{value});
			}
			catch(Exception e) 
			{
				// Exceptions from the write or the count go to the error handler and are not
				// rethrown to the caller.
				ErrorHandler.Error("Failed to write [" + value + "].", e, ErrorCode.WriteFailure);
			}
		}

		/// <summary>
		/// Writes a buffer to the underlying writer and counts the number of bytes written.
		/// </summary>
		/// <param name="buffer">the buffer to write</param>
		/// <param name="index">the start index to write from</param>
		/// <param name="count">the number of characters to write</param>
		/// <remarks>
		/// <para>
		/// Writes a buffer to the underlying writer and counts the number of bytes written.
		/// </para>
		/// </remarks>
		public override void Write(char[] buffer, int index, int count)
		{
			// A zero or negative count writes nothing and leaves the total unchanged.
			if (count > 0)
			{
				try 
				{
					base.Write(buffer, index, count);
					m_countBytes += Encoding.GetByteCount(buffer, index, count);
				}
				catch(Exception e) 
				{
					ErrorHandler.Error("Failed to write buffer.", e, ErrorCode.WriteFailure);
				}
			}
		}

		/// <summary>
		/// Writes a string to the output.
		/// </summary>
		/// <param name="str">The string data to write to the output.</param>
		/// <remarks>
		/// <para>
		/// Writes a string to the output.
		/// </para>
		/// </remarks>
		public override void Write(string str)
		{
			// Null and empty strings are skipped, so nothing reaches the base writer or the error
			// handler.
			if (str != null && str.Length > 0)
			{
				try 
				{
					base.Write(str);
					m_countBytes += Encoding.GetByteCount(str);
				}
				catch(Exception e) 
				{
					ErrorHandler.Error("Failed to write [" + str + "].", e, ErrorCode.WriteFailure);
				}
			}
		}
        #endregion // Override implementation of TextWriter

        #region Public Instance Properties

		/// <summary>
		/// Returns the total number of bytes written.
		/// </summary>
		/// <value>
		/// the total number of bytes written.
		/// </value>
		/// <remarks>
		/// <para>
		/// Returns the total number of bytes written.
		/// </para>
		/// </remarks>
		public long Count
		{
			get { return m_countBytes; }
            // Settable so callers can reset the total, e.g. to 0, or start it from a known size.
            set { m_countBytes = value; }
		}
        #endregion // Public Instance Properties
	}
}
