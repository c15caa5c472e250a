// Stand-in for the ProudNet client/server library (messages and marshaling), written from its callers in src/.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Nettention.Proud
{
	/// <summary>RMI ids are numbers the generated Common classes cast to this enum.</summary>
	public enum RmiID
	{
		RmiID_None = 0
	}

	/// <summary>Type only: the extra bytes of a join reply (none here).</summary>
	public class ByteArray
	{
	}

	/// <summary>
	/// A growable byte buffer: writers append at the end, readers read from ReadOffset.
	/// Little-endian, int 4 bytes, short 2, byte 1, RmiID 4, string = int byte count + UTF-8.
	/// </summary>
	public class Message
	{
		byte[] data;
		int length;

		public int ReadOffset { get; set; }

		public Message()
		{
			data = new byte[64];
		}

		internal Message(byte[] received)
		{
			data = received;
			length = received.Length;
		}

		internal int Length
		{
			get { return length; }
		}

		internal byte[] Data
		{
			get { return data; }
		}

		internal Span<byte> Append(int count)
		{
			if (length + count > data.Length)
				Array.Resize(ref data, Math.Max(data.Length * 2, length + count));
			Span<byte> span = data.AsSpan(length, count);
			length += count;
			return span;
		}

		internal bool Take(int count, out ReadOnlySpan<byte> span)
		{
			if (count < 0 || ReadOffset + count > length)
			{
				span = ReadOnlySpan<byte>.Empty;
				return false;
			}
			span = data.AsSpan(ReadOffset, count);
			ReadOffset += count;
			return true;
		}

		public void Write(RmiID id)
		{
			Marshaler.Write(this, (int)id);
		}

		public bool Read(out RmiID id)
		{
			int value;
			bool ok = Marshaler.Read(this, out value);
			id = (RmiID)value;
			return ok;
		}
	}

	public static class Marshaler
	{
		public static void Write(Message msg, int value)
		{
			BinaryPrimitives.WriteInt32LittleEndian(msg.Append(4), value);
		}

		public static void Write(Message msg, short value)
		{
			BinaryPrimitives.WriteInt16LittleEndian(msg.Append(2), value);
		}

		public static void Write(Message msg, byte value)
		{
			msg.Append(1)[0] = value;
		}

		/// <summary>A null string goes on the wire as an empty one.</summary>
		public static void Write(Message msg, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
			Write(msg, bytes.Length);
			bytes.CopyTo(msg.Append(bytes.Length));
		}

		public static bool Read(Message msg, out int value)
		{
			ReadOnlySpan<byte> span;
			bool ok = msg.Take(4, out span);
			value = ok ? BinaryPrimitives.ReadInt32LittleEndian(span) : 0;
			return ok;
		}

		public static bool Read(Message msg, out short value)
		{
			ReadOnlySpan<byte> span;
			bool ok = msg.Take(2, out span);
			value = ok ? BinaryPrimitives.ReadInt16LittleEndian(span) : (short)0;
			return ok;
		}

		public static bool Read(Message msg, out byte value)
		{
			ReadOnlySpan<byte> span;
			bool ok = msg.Take(1, out span);
			value = ok ? span[0] : (byte)0;
			return ok;
		}

		public static bool Read(Message msg, out string value)
		{
			int count;
			int start = msg.ReadOffset;
			ReadOnlySpan<byte> span;
			if (!Read(msg, out count) || !msg.Take(count, out span))
			{
				msg.ReadOffset = start;
				value = null;
				return false;
			}
			value = Encoding.UTF8.GetString(span);
			return true;
		}
	}
}
