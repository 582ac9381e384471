/*
 * Declares transfer-control flags, an event delegate, and an interface for data containers filled
 * from a native pointer and read as values or arrays.
 */
using System;
using System.Drawing.Imaging;
using Vallator.Twain.Twain32dll;
using Vallator.Twain.TwainConst;

namespace Vallator.Twain
{
	/// <summary>
	/// DoTransfer is 0, meaning neither cancel bit is set.
	/// </summary>
	[Flags()]
	enum TwCSharp : short 
	{
		DoTransfer = 0x0000,
		CancelThis = 0x0001,
		CancelAll  = 0x0002
	}

    public delegate void TwainEvent(object sender, TwainEventArgs e);

    public interface ITwainDataContainer
    {
        ushort ItemType { get; }
        byte[] ItemList { get; }
        uint NumItems { get; }

        object GetCurrentValue();
        object GetDefaultValue();
        object GetValue();
        object GetValue( uint nIndex );
        object[] GetArray();
        void FillIt( IntPtr ip );
    }

}
