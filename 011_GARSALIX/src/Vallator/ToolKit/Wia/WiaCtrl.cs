/*
 * Wraps WIA scanning and reports results through six events. The constructor creates the device
 * manager and common dialog and listens for any device connecting or disconnecting. Setting
 * CurrentWiaDevice moves the item-created subscription to the new device and raises DeviceReleased
 * and DeviceSelected. Images arrive two ways: from Scan's acquire dialog, or from an item-created
 * event passed to TransferItem. Both paths end in ScannedImageFile, which raises PageScanned.
 * Handlers come from InitializeIt or direct subscription, and events raised before any
 * subscription are lost.
 */
#region Namespaces
using System;
using Vallator.ToolKit;
using ScanToPDF.Plugin;

using IO=System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;
#endregion
namespace Vallator.ToolKit.Wia
{
    internal class WiaCtrl
    {
        /// <summary>
        /// Each event is raised only after a null check, so with no subscriber it is skipped.
        /// </summary>
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   DeviceConnected;
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   DeviceDisconnected;
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   DeviceSelected;
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   DeviceReleased;
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   PageScanned;
        public event EventHandler<Vallator.ToolKit.Wia.WiaEventArgs>   BatchComplete;

        /// <summary>
        /// Used only to show scan errors. It may be null, and then errors are not shown.
        /// </summary>
        private IScanToPDFUI            ScanToPDFUI;
#region Private Members
        private WIA.DeviceManager  deviceManager = null;
        private WIA.CommonDialog   wiaCommonDialog = null;

        /// <summary>
        /// Shared by the property setter, the item-created filter and the device ID sent with
        /// BatchComplete.
        /// </summary>
        private WIA.Device         currentWiaDevice = null;
        /// <summary>
        /// True by default, so item transfers go through the dialog's ShowTransfer unless this is
        /// turned off.
        /// </summary>
        private bool               showTransferUI = true;
#endregion

#region Constructor
        /// <summary>
        /// Creates the WIA device manager and dialog and listens to the device manager's events;
        /// throws when WIA cannot be used.
        /// </summary>
        public WiaCtrl(IScanToPDFUI scanToPDFUI)
        {
            this.ScanToPDFUI = scanToPDFUI;
            deviceManager = new WIA.DeviceManager();
            wiaCommonDialog = new WIA.CommonDialog();
            deviceManager.OnEvent += deviceManager_OnEvent;
            // "*" subscribes to the event for every device rather than one particular ID.
            deviceManager.RegisterEvent(WIA.EventID.wiaEventDeviceConnected, "*");
            deviceManager.RegisterEvent(WIA.EventID.wiaEventDeviceDisconnected, "*");
        }
#endregion

#region Properties
        /// <summary>
        /// Flag if we're good to use or not
        /// </summary>
        public bool IsWIAAvailable
        {
            get
            {
                // False when the manager is missing or lists no devices at all.
                if (deviceManager == null)
                {
                    return false;
                }
                else
                {
                    return (deviceManager.DeviceInfos.Count > 0);
                }
            }
        }
        public WIA.Device CurrentWiaDevice
        {
            get
            {
                return currentWiaDevice;
            }
            set
            {
                // The old device is released only when a different value comes in. Setting the
                // same device again skips the release.
                if (currentWiaDevice != value)
                {
                    if ((currentWiaDevice != null))
                    {
                        // Stops item-created notices from the old device before it is replaced.
                        deviceManager.UnregisterEvent(WIA.EventID.wiaEventItemCreated, currentWiaDevice.DeviceID);
                        if (this.DeviceReleased != null)
                        {
                            this.DeviceReleased(this, new WiaEventArgs(currentWiaDevice.DeviceID));
                        }
                    }
                }
                // Set the new device
                currentWiaDevice = value;
                // Runs even when the value is unchanged, so setting the same device again
                // registers again and raises DeviceSelected again. A null value raises nothing
                // here.
                if ((deviceManager != null) && (currentWiaDevice != null))
                {
                    deviceManager.RegisterEvent(WIA.EventID.wiaEventItemCreated, currentWiaDevice.DeviceID);
                    if (this.DeviceSelected!=null)
                        this.DeviceSelected(this, new WiaEventArgs(currentWiaDevice.DeviceID));
                }
            }
        }

        /// <summary>
        /// Device ID for currently selected device
        /// </summary>
        public string CurrentWiaDeviceId
        {
            get
            {
                if (CurrentWiaDevice != null)
                {
                    return CurrentWiaDevice.DeviceID;
                }
                else
                {
                    // Empty rather than null when no device is selected.
                    return string.Empty;
                }
            }
        }

        public bool ShowTransferUI
        {
            get
            {
                return this.showTransferUI;
            }
            set
            {
                this.showTransferUI = value;
            }

        }
#endregion

#region Private Methods
        public int MaxBatchCount
        {
            set
            {
            }
        }
#endregion

#region Public Methods


        /// <summary>
        /// How many devices are available
        /// </summary>
        public int DeviceCount
        {
            get
            {
                // Counts every device the manager lists, with no filter by device type.
                return deviceManager.DeviceInfos.Count;
            }
        }

        /// <summary>
        /// initialize our WIA instances and events
        /// </summary>
        /// <returns>bool</returns>
        public bool InitializeIt(EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> deviceConnected,
                                    EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> deviceDisconnected,
                                    EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> deviceSelected,
                                    EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> deviceReleased,
                                    EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> pageScanned,
                                    EventHandler<Vallator.ToolKit.Wia.WiaEventArgs> batchComplete)
        {
            // Adds rather than replaces, so calling this twice delivers each event twice. It
            // always returns true.
            this.DeviceConnected += deviceConnected;
            this.DeviceDisconnected += deviceDisconnected;
            this.DeviceSelected += deviceSelected;
            this.DeviceReleased += deviceReleased;
            this.PageScanned += pageScanned;
            this.BatchComplete += batchComplete;
            return true;
        }

        /// <summary>
        /// Use the WIA common UI to select device
        /// </summary>
        /// <returns>bool</returns>
        public bool SelectDeviceWithUI()
        {
            bool bRet = false;
            WIA.Device wiaDevice = null;

            try  // Here for when the user hits cancel in the WIA window
            {
                // Offers scanner devices only.
                wiaDevice = wiaCommonDialog.ShowSelectDevice(WIA.WiaDeviceType.ScannerDeviceType,
                                                              true, false);
                bRet = (wiaDevice != null);

            }catch
            {}

            // Send back the device selected
            if (wiaDevice != null)
                this.CurrentWiaDevice = wiaDevice;

            // True only when the dialog returned a device without throwing; the current device is
            // changed only if a device came back.
            return bRet;

        }

        /// <summary>
        /// Select Device from id
        /// </summary>
        /// <param name="deviceId">device id</param>
        /// <returns></returns>
        public bool SelectDevice(string deviceId)
        {
            WIA.Device device = null;
            // Connects to the first listed device whose ID matches. No match leaves the current
            // device unchanged and returns false.
            foreach (WIA.DeviceInfo info in deviceManager.DeviceInfos)
            {
                if (info.DeviceID == deviceId)
                {
                    device = info.Connect();
                    break;
                }
            }
            if (device != null)
            {
                this.CurrentWiaDevice = device;
                return true;
            }

            return false;

        }

        /// <summary>
        /// Scan the currently selected device for new data
        /// </summary>
        internal void Scan(short shortScanUI)
        {
            WIA.ImageFile image = null;
            try
            {
                // Requests TIFF data with the maximize-quality bias.
                image = wiaCommonDialog.ShowAcquireImage(WIA.WiaDeviceType.ScannerDeviceType,
                                                                        WIA.WiaImageIntent.UnspecifiedIntent,
                                                                        WIA.WiaImageBias.MaximizeQuality,
                                                                        WIA.FormatID.wiaFormatTIFF,
                                                                        false, // always choose default device
                                                                        true,  // always show WIA Dialog
                                                                        false  // Cancel on Multi-Page Scan, not useful for ADF scanners where we always want the complete batch
                                                                        );
            }
            catch (Exception wiaEx)
            {
                // The error reaches the user only when a UI was supplied.
                if (this.ScanToPDFUI != null)
                {
                    this.ScanToPDFUI.MessageBoxError(wiaEx.Message);
                }
            }
            // A null image, from a cancel or an error, produces no PageScanned.
            if (image != null)
            {
                ScannedImageFile(image);
            }
            // BatchComplete fires whether the scan succeeded, was cancelled or failed. It carries
            // the current device ID, or an empty string if none is selected.
            if (this.BatchComplete != null)
                this.BatchComplete(this, new WiaEventArgs(this.CurrentWiaDeviceId));
        }

        /// <summary>
        /// Called by the device manager for each registered event, with the ID of the source device
        /// and of the new item.
        /// </summary>
        private void deviceManager_OnEvent(string eventID, string deviceID, string itemID)
        {
            // Only the three registered event IDs are handled; any other is ignored.
            switch (eventID)
            {
                case WIA.EventID.wiaEventDeviceConnected:
                    {
                        if (this.DeviceConnected != null)
                        {
                            this.DeviceConnected(this, new WiaEventArgs(deviceID));
                        }
                        break;
                    }
                case WIA.EventID.wiaEventDeviceDisconnected:
                    {
                        if (this.DeviceDisconnected != null)
                        {
                            this.DeviceDisconnected(this, new WiaEventArgs(deviceID));
                        }
                        break;
                    }
                case WIA.EventID.wiaEventItemCreated:
                    {
                        // Items from devices other than the current one are ignored. Item-created
                        // events are only registered for the current device.
                        if (this.CurrentWiaDevice.DeviceID == deviceID)
                        {
                            WIA.Item item = CurrentWiaDevice.GetItem(itemID);
                            TransferItem(item);
                        }
                        break;
                    }
            }
        }

        private void TransferItem(WIA.Item item)
        {
            if (item != null)
            {
                WIA.ImageFile image = null;
                // ShowTransfer goes through the common dialog, while item.Transfer copies the data
                // without it. Both ask for TIFF.
                if (ShowTransferUI)
                {
                    image = (WIA.ImageFile)wiaCommonDialog.ShowTransfer(item, WIA.FormatID.wiaFormatTIFF, true);
                }
                else
                {
                    image = (WIA.ImageFile)item.Transfer(WIA.FormatID.wiaFormatTIFF);
                }
                ScannedImageFile(image);
            }
        }

        /// <summary>
        /// Does whats needed with the image, note this may be called multiple times for a batch scan
        /// </summary>
        private void ScannedImageFile(WIA.ImageFile imageFile )
        {
            if (imageFile != null)
            {
                // The TIFF bytes are wrapped in a MemoryStream that stays open, as an Image from
                // Image.FromStream needs its stream for its lifetime.
                byte[] bytes = (byte[])imageFile.FileData.BinaryData;
                IO.MemoryStream ms = new IO.MemoryStream(bytes);
                Image returnImage = Image.FromStream(ms);
                // The Image goes to the handlers together with the current device ID.
                if ((this.PageScanned != null) && (returnImage != null))
                    this.PageScanned(this, new WiaEventArgs(this.CurrentWiaDeviceId, returnImage));
            }
        }
#endregion
#region External WIA Methods
        /// <summary>
        /// Goes through the property setter, which unregisters item events and raises
        /// DeviceReleased for the old device.
        /// </summary>
        internal void ReleaseDevice()
        {
            this.CurrentWiaDevice = null;
        }
#endregion

    }
}
