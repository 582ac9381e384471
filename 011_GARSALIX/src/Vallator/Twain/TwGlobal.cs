/*
 * Converts between .NET values and TWAIN item types and reads or writes single items in raw
 * memory. GetItemValue pins a container's ItemList, steps to item n using the width from
 * GetItemTypeSize, and decodes it with GetValueFromMemoryAddress. SetMemoryAddressWithValue writes
 * the other way, choosing the layout from the value's runtime type as GetObjectTwType does. The
 * static TraceSwitch gates TwainCtrl's trace output.
 */
using System.Diagnostics;
using System;
using System.Runtime.InteropServices;

namespace Vallator.Twain
{
	public class TwGlobal
	{
		internal static TraceSwitch traceSwitch = new TraceSwitch("TwainCtrl", "Twain Control");

		public static TraceSwitch TraceSwitch
		{
			get {return traceSwitch;}
		}

		/// <summary>
		/// Unlisted runtime types, including null, sbyte, long, float and double, fall through as
		/// UInt16, and every string maps to Str32 whatever its length.
		/// </summary>
		public static TwType GetObjectTwType(object Value) {
			
			TwType ItemType = TwType.UInt16;

			if (Value is bool) 
			{
				ItemType = TwType.Bool;
			}
			else if (Value is byte) 
			{
				ItemType = TwType.UInt8;
			} 
			else if (Value is Int16) 
			{
				ItemType = TwType.Int16;
			} 
			else if (Value is UInt16) 
			{
				ItemType = TwType.UInt16;
			} 
			else if (Value is int) 
			{
				ItemType = TwType.Int32;
			} 
			else if (Value is uint) 
			{
				ItemType = TwType.UInt32;
			}			
			else if  (Value is string) 
			{
				ItemType = TwType.Str32;
			} 
			else if (Value is TwFix32) 
			{
				ItemType = TwType.Fix32;
			} 
			else if (Value is TwFrame) 
			{
				ItemType = TwType.Frame;
			}

			return ItemType;
		}

		/// <summary>
		/// An unknown type code gives 2, the UInt16 width; with the fixed string widths below,
		/// Str32 item 2 starts at byte 68.
		/// </summary>
		public static unsafe int GetItemTypeSize (UInt16 ItemType) 
		{
			int ItemSize = sizeof (UInt16);
			switch (ItemType)
			{
				case (ushort) TwType.Bool:		ItemSize = sizeof (UInt16);	   	break;
				
				case (ushort) TwType.Int8:		ItemSize = sizeof (sbyte);		break;
				case (ushort) TwType.UInt8:		ItemSize = sizeof (byte);		break;

				case (ushort) TwType.Int16:		ItemSize = sizeof (Int16);		break;
				case (ushort) TwType.UInt16:	ItemSize = sizeof (UInt16);		break;

				// Int32 and UInt32 use 4-byte strides here, so the offset for index n is n * 4.
				case (ushort) TwType.Int32:		ItemSize = sizeof (Int32);		break;
				case (ushort) TwType.UInt32:	ItemSize = sizeof (UInt32);		break;

				case (ushort) TwType.Fix32:		ItemSize = sizeof (TwFix32);	break;
				case (ushort) TwType.Frame:		ItemSize = sizeof (TwFrame);	break;

				case (ushort) TwType.Str32:		ItemSize = 34;		break;
				case (ushort) TwType.Str64:		ItemSize = 66;		break;
				case (ushort) TwType.Str128:	ItemSize = 130;		break;
				case (ushort) TwType.Str255:	ItemSize = 256;		break;
			}
			return ItemSize;
		}

		/// <summary>
		/// Indexes at or past NumItems throw before any pointer is formed. The fixed block pins
		/// ItemList against garbage-collector moves while the raw pointer is in use; for example,
		/// UInt16 item 3 is read at byte 6.
		/// </summary>
		public static unsafe object GetItemValue (ITwainDataContainer dc, uint nIndex) 
		{
			object obj = null;
			if (nIndex >= dc.NumItems) 
			{
				throw new ArgumentOutOfRangeException ("nIndex", nIndex, dc + " ItemList array out of range");
			}

			fixed (byte* src = &dc.ItemList[0]) 
			{
				void* pSrc = (void *)((IntPtr)(src) + (int) (nIndex * GetItemTypeSize (dc.ItemType)));
				obj = GetValueFromMemoryAddress (pSrc, dc.ItemType);				
			}

			return obj;
		}

		/// <summary>
		/// A Bool is read as a 16-bit word, and any non-zero value gives true; Str32 is read as
		/// ANSI text up to the first zero byte, and type codes without a case return null.
		/// </summary>
		private static unsafe object GetValueFromMemoryAddress( void* memPtr, ushort ItemType )
		{    
			object Value = null;

			switch ( ItemType ) 
			{
				case (ushort)TwType.Bool: Value = Convert.ToBoolean(*((ushort *) memPtr)); break;
				
				case (ushort)TwType.Int8: Value = *((sbyte *) memPtr); break;
				case (ushort)TwType.UInt8:Value = *((byte *) memPtr); break;

				case (ushort)TwType.Int16: Value = *((Int16 *) memPtr); break;
				case (ushort)TwType.UInt16: Value = *((UInt16 *) memPtr); break;

				case (ushort)TwType.Int32: Value = *((Int32 *) memPtr); break;
				case (ushort)TwType.UInt32: Value = *((UInt32 *) memPtr); break;

				case (ushort)TwType.Fix32: Value = new TwFix32(0f);
					Value = (TwFix32) Marshal.PtrToStructure(new IntPtr(memPtr), typeof(TwFix32));
					break;

				case (ushort)TwType.Frame: Value = new TwFrame(0f,0f,0f,0f);
					Value = (TwFrame) Marshal.PtrToStructure(new IntPtr(memPtr), typeof(TwFrame));
					break; 
				
				case (ushort)TwType.Str32: Value = Marshal.PtrToStringAnsi(new IntPtr(memPtr));
					break; 
			}
			return Value;

		} // getValueFromMemoryAdress

		/// <summary>
		/// The caller must supply memory at least as large as the type written; a value of an
		/// unlisted type writes nothing. A uint goes through an int cast that, unchecked, keeps the
		/// same 32 bits, so 4294967295 is stored as -1.
		/// </summary>
		public static unsafe void SetMemoryAddressWithValue (void *memPtr, object Value) 
		{
			if (Value is bool) 
			{
				*((bool *) memPtr) = (bool) Value;
			} 
			else if (Value is byte) 
			{
				*((byte *) memPtr) = (byte) Value;
			}
			else if (Value is Int16) 
			{
				*((Int16 *) memPtr) = (Int16) Value;
			}
			else if (Value is UInt16) 
			{
				*((UInt16*) memPtr) = (UInt16) Value;
			} 
			else if (Value is int) 
			{
				*((int *) memPtr) = (int) Value;
			}
			else if (Value is uint) 
			{
				*((int *) memPtr) = (int) ((uint)Value);
			}
			else if (Value is string) 
			{
				// A string is a Str32 item: at most 32 ANSI characters and a terminating zero.
				byte[] chars = System.Text.Encoding.Default.GetBytes((string) Value);
				// A 40-byte encoding copies only its first 32 bytes and puts the terminating zero
				// at offset 32.
				int length = Math.Min(chars.Length, 32);
				Marshal.Copy(chars, 0, new IntPtr(memPtr), length);
				*((byte *) memPtr + length) = 0;
			}
			else if (Value is TwFix32) 
			{
				Marshal.StructureToPtr(Value, new IntPtr(memPtr), false);
			}
			else if (Value is TwFrame) 
			{
				Marshal.StructureToPtr(Value, new IntPtr(memPtr), false);
			}
		}
	}

}
