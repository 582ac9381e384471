namespace PdfObjects {

	/// <summary>
	/// This interface is implemented by any class implementing a seekable I/O capability.
	/// </summary>
	/// <remarks>
	/// internal
	/// </remarks>
	internal interface ISeekableOutput
	{
		/// <summary>
		/// Get seeking position
		/// </summary>
		long Position { get; }

		/// <summary>
		/// Callers rely on Position to record byte offsets while writing, so an implementation must
		/// advance it on every write.
		/// </summary>
		void Flush();

		/// <summary>
		/// Write one byte
		/// </summary>
		/// <param name="bval">byte</param>
		void WriteByte(int bval);

		/// <summary>
		/// Perform bulk write of bytes
		/// </summary>
		/// <param name="buffer">buffer</param>
		void Write(byte[] buffer);

		/// <summary>
		/// Perform buffered write of bytes
		/// </summary>
		/// <param name="buf">buffer to write</param>
		/// <param name="off">offset into buffer</param>
		/// <param name="len">number of bytes to write</param>
		void Write(byte[] buf, int off, int len);
	}
}
