using System;
using System.Windows.Forms;
using System.Drawing;
using Vallator.Twain;

namespace Vallator.Wia
{
	public delegate void WiaEvent(object sender, WiaEventArgs e);
	
	public enum TransState 
	{
		Idle = 0,
		Ready = 1,
		Transfering = 2,
		Completed = 3,
	}
	
	/// <summary>
	/// The device type occupies bits 16 to 19. Mask it with Mask and compare the result to Scanner,
	/// DigiCam or Video; a plain flag test is unreliable because Video, 0x30000, includes both
	/// other bits.
	/// </summary>
	[Flags]
	public enum WiaDevType 
	{
        // Indicates that the client does not care about the device type.
		Default = 0x00000000, 
        // Document feed type scanner device.
		Scanner = 0x00010000, 
        // Still image camera device.
		DigiCam = 0x00020000, 
		// Video camera device.
		Video = 0x00030000,
        
        // Mask value, removes the upper 16 bits, leaving the WIA device type value.
		Mask = 0x000F0000
	}
	
	[Flags]
	public enum WiaItemFlag
	{
		/// <summary>
		/// Free is 0, so a test for it with HasFlag always returns true.
		/// </summary>
		Free        = 0x00000000, // Indicates the item is a free tree item.
		Image       = 0x00000001, // Indicates the item has image data.
		File        = 0x00000002, // Indicates the item is a file.
		Folder      = 0x00000004, // Indicates the item is a folder.
        Root        = 0x00000008, // Indicates the item is the root item.
        Analyze     = 0x00000010, // Indicates the item is part of the WIA_CMDID_ANALYZE_ITEM command.
        Audio       = 0x00000020, // Indicates the item has audio data.
        Device      = 0x00000040, // Indicates the item is a device.
        Deleted     = 0x00000080, // Indicates the item has been deleted. (Available in Windows XP)
        Disconnected= 0x00000100, // Indicates the device is disconnected. (Available in Windows XP)
        HPanorama   = 0x00000200, // Indicates the item is part of a horizontal panorama. (Available in Windows XP SP1)
        VPanorama   = 0x00000400, // Indicates the item is part of a vertical panorama. (Available in Windows XP SP1)
        Burst       = 0x00000800, // Indicates the item is part of a burst image sequence. (Available in Windows XP SP1)
        Storage     = 0x00001000, // Indicates the item is storage. (Available in Windows XP SP1)
        Transfer    = 0x00002000, // Indicates the item has data in transfer. (Available in Windows XP SP1)
        Generated   = 0x00004000, // Indicates the item data is generated on demand. (Available in Windows XP SP1)
        HasAttachments  
                    = 0x00008000, // Indicates the item has attachments. (Available in Windows XP SP1)
        Video       = 0x00010000, // Indicates the item has video data.
        TWAIN       = 0x00020000, // Indicates the item of a TWAIN driver.
        /// <summary>
        /// unchecked is needed because 0x80000000 is outside the range of int; it becomes a
        /// negative value.
        /// </summary>
        Removed     = unchecked((int)0x80000000), // Indicates the item has been deleted.
        /// <summary>
        /// Mask selects bit 31 together with the low 18 bits, covering every flag above.
        /// </summary>
        Mask        = unchecked((int)0x8003FFFF)
	}
}
