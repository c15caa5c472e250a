/*
 * Init picks size from the primitive width of type, with 16 for any other type, and starts an
 * empty 8-byte buffer. SetData and GetData then copy bytes in and out of that buffer.
 */
using System;

namespace A
{
	/// <summary>
	/// Plain storage for the value wrappers: the bytes SetValue gives are kept as they are.
	/// </summary>
	public partial class SAEADataContainer
	{
		protected void Init(Type type)
		{
			if (type == typeof(bool) || type == typeof(byte) || type == typeof(sbyte))
				size = 1;
			else if (type == typeof(short) || type == typeof(ushort) || type == typeof(char))
				size = 2;
			else if (type == typeof(int) || type == typeof(uint) || type == typeof(float))
				size = 4;
			else if (type == typeof(long) || type == typeof(ulong) || type == typeof(double))
				size = 8;
			else
				size = 16;
			dataBuffer = new byte[8];
			dataLength = 0;
		}

		protected bool SetData(byte[] source, int length)
		{
			// Data longer than the buffer is refused with false, and the old contents and
			// dataLength stay as they were.
			if (length > dataBuffer.Length)
				return false;
			Array.Clear(dataBuffer, 0, dataBuffer.Length);
			Array.Copy(source, dataBuffer, length);
			dataLength = length;
			return true;
		}

		/// <summary>
		/// Zeroes all of destination, then copies min(length, dataLength) bytes: with 4 stored and
		/// length 8, bytes 4..7 come back as zero. destination must hold at least that many bytes,
		/// or Array.Copy throws.
		/// </summary>
		protected void GetData(byte[] destination, int length)
		{
			Array.Clear(destination, 0, destination.Length);
			Array.Copy(dataBuffer, destination, Math.Min(length, dataLength));
		}
	}
}
