using System;
using System.IO;
using Thrift.Transport;
using Branevia.Uilities;

namespace Branevia.ThriftExtensions
{
	/// <summary>
	/// Thrift tansport using shared memory reducing GC impact
	/// </summary>
	public class SharedMemoryBuffer : TTransport
	{
		private readonly MemoryStream m_byteStream;

		public SharedMemoryBuffer()
		{
			m_byteStream = new MemoryStream();
		}

		/// <summary>
		/// Reset our memory buffer, and load it with the p_data 
		/// </summary>
		/// <param name="p_data">data to reset the buffer to only if new data is provided</param>
		public void Reset(byte[] p_data = null)
		{
			// Rewinding and truncating keeps the stream's allocated capacity, so reuse avoids new
			// allocations between messages.
			m_byteStream.Seek(0, SeekOrigin.Begin);
			m_byteStream.SetLength(0);
			if (p_data != null)
			{
				m_byteStream.Write(p_data, 0, p_data.Length);
				// Rewind after loading so the next Read starts at the first byte of the new data.
				m_byteStream.Seek(0, SeekOrigin.Begin);
			}
		}

		public byte[] GetBuffer()
		{
			var length = (int)m_byteStream.Length;
			// The pooled array may be longer than the written data; callers should rely on the
			// stream length, not data.Length.
			byte[] data = ArrayPool<byte>.GetBuffer(length);
			// Reading the contents moves the stream position to the end, so a later Read returns
			// nothing until Reset.
			this.m_byteStream.Seek(0, SeekOrigin.Begin);
			this.m_byteStream.Read(data, 0, length);
			return data;
		}

		public override bool IsOpen
		{
			get
			{
				// The transport has no connection state; it is always open and Open/Close do
				// nothing.
				return true;
			}
		}

		public override void Open()
		{
		}

		public override void Close()
		{
		}

		public override int Read(byte[] buf, int off, int len)
		{
			return m_byteStream.Read(buf, off, len);
		}

		public override void Write(byte[] buf, int off, int len)
		{
			m_byteStream.Write(buf, off, len);
		}

		private bool _IsDisposed;
		protected override void Dispose(bool disposing)
		{
			// The stream is disposed only on an explicit Dispose, not from a finalizer.
			if (!_IsDisposed && disposing)
			{
				if (this.m_byteStream != null)
				{
					this.m_byteStream.Dispose();
				}
			}
			_IsDisposed = true;
		}


	}
}
