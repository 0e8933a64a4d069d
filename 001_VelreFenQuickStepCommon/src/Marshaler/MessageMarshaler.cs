/*
 * Packs values one after another into a byte array supplied by the caller. Each Convert overload
 * writes at a shared running index and advances it by the bytes used. ConvertParams picks the
 * overload from each boxed value's runtime type. Numbers go through BitConverter, so byte order is
 * the machine's, and strings are UTF-8 with one terminator byte skipped.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VelreFen.QuickStep.Common.Marshaler
{
	/// <summary>
	/// Custom marshaler was necessary because the Marshal.Copy method 
	/// as well as the MarshalManagedToNative method from the ICustomMarshaler
	/// copies string always with an extra 0 at the start position!
	/// Really strange - after Studying the MSDN it's because strings are 
	/// an extra BSTR class created by C++, (on MSDN: Type is an unmanaged 
	/// BSTR pointer).
	/// </summary>
	public class MessageMarshaler
	{
		/// <summary>
		/// Packing always starts at index 0, and the array must be large enough for every value; a
		/// value that does not fit makes the copy throw, and earlier values stay written. Example:
		/// (1, true, 2.5) puts the int at 0 to 3, the bool at 4 and the double at 5 to 12.
		/// </summary>
		public static void ConvertParams(byte[] stringInBytes, params object[] parameter)
		{
			int index = 0;

			foreach (var value in parameter)
			{
				// Null values take no space, and neither do values whose type has no case below,
				// such as byte or float.
				if (value == null)
				{
					continue;
				}
				switch (value)
				{
					case short d:
						Convert(stringInBytes, ref index, d);
						break;
					case ushort d:
						Convert(stringInBytes, ref index, d);
						break;
					case int d:
						Convert(stringInBytes, ref index, d);
						break;
					case uint d:
						Convert(stringInBytes, ref index, d);
						break;
					case ulong d:
						Convert(stringInBytes, ref index, d);
						break;
					case long d:
						Convert(stringInBytes, ref index, d);
						break;
					case bool d:
						Convert(stringInBytes, ref index, d);
						break;
					case double d:
						Convert(stringInBytes, ref index, d);
						break;
					case string d:
						Convert(stringInBytes, ref index, d);
						break;
					case char d:
						Convert(stringInBytes, ref index, d);
						break;
					case IntPtr d:
						// Marshal.SizeOf of a boxed IntPtr is the pointer size, 4 or 8 bytes, and
						// that many bytes are copied from the memory the pointer addresses.
						Convert(stringInBytes, ref index, d, Marshal.SizeOf(d));
						break;
				}
			}
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, sbyte data)
		{
			stringInBytes[byteIndex] = (byte)data;
			byteIndex += 1;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, byte data)
		{
			stringInBytes[byteIndex] = data;
			byteIndex += 1;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, short data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, ushort data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, int data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, uint data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, long data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, ulong data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, bool data)
		{
			// BitConverter writes a bool as one byte, 1 or 0.
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, double data)
		{
			var dataBytes = BitConverter.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, char data)
		{
			// A char takes one byte, its low byte; only that byte is written.
			var dataBytes = new byte[] { (byte)data };
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += 1;
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, string data)
		{
			// The terminator byte is skipped, not written, so it reads as 0 only if that position
			// already held 0, as in a new array. Example: "ab" takes 2 bytes and advances the
			// index by 3.
			var dataBytes = Encoding.UTF8.GetBytes(data);
			dataBytes.CopyTo(stringInBytes, byteIndex);
			byteIndex += dataBytes.Length + 1;  // the \0 at the end.
		}

		public static void Convert(byte[] stringInBytes, ref int byteIndex, IntPtr data, int sizeOfData)
		{
			// Marshal.Copy reads sizeOfData bytes starting at the native address held in data, not
			// the pointer's own value.
			Marshal.Copy(data, stringInBytes, byteIndex, sizeOfData);
			byteIndex += sizeOfData;
		}
	}
}
