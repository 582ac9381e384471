/*
 * Drives a TWAIN scan from a Windows Forms application by acting as an application-wide message
 * filter. The constructor allocates an unmanaged message buffer and registers the filter;
 * InitializeIt attaches event handlers and opens the source manager; Scan sets the transfer count
 * and enables the source. While a source is enabled, PreFilterMessage copies each queued message
 * into the buffer, hands it to ProcessTwainEvent and acts on the returned command, either closing
 * the source or running the TransferImage loop. That loop reports each image as a DIB handle
 * through TransferComplete, then raises BatchComplete or TransferCancelled once nothing is
 * pending. ReleaseDevice undoes this setup.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Win32API;
using System.Windows.Forms;
using System.Diagnostics;

namespace Vallator.Twain
{
	public sealed class TwainCtrl : TwainLayer, IMessageFilter
	{
		#region Variables
		private TwainEvent sourceClosed;
		private TwainEvent transferCancelled;
		private TwainEvent transferComplete;
		private TwainEvent batchComplete;
		private WINMSG winmsg;
		private bool msgFilterAdded = false;
		private int picNumber = 0;
		#endregion
	
		#region Constructor

		/// <summary>
		/// The buffer is sized for one WINMSG and is reused by PreFilterMessage for every message.
		/// It is freed only in ReleaseDevice, which zeroes the pointer so a second call frees
		/// nothing.
		/// </summary>
		public TwainCtrl() : base() 
		{
			evtmsg.EventPtr = Marshal.AllocHGlobal(Marshal.SizeOf(winmsg));
			AddMessageFilter();			
		}

		~TwainCtrl() 
		{
			ReleaseDevice();
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Tears down in reverse of setup: disables the source, closes the data source and then the
		/// source manager, stops filtering messages, and frees the message buffer.
		/// </summary>
		public void ReleaseDevice() 
		{
			DisableSource();
			CloseDS();
			CloseDSM();
			RemoveMessageFilter();
			if (evtmsg.EventPtr != IntPtr.Zero) 
			{
				Kernel32.GlobalFree(evtmsg.EventPtr);
				evtmsg.EventPtr = IntPtr.Zero;
			}
		}
		#endregion
		
		#region Events

		public event TwainEvent SourceClosed 
		{
			// Each accessor runs under a lock on the instance, so concurrent adds and removes are
			// serialized.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { sourceClosed += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { sourceClosed -= value; }
		}

		public event TwainEvent TransferCancelled 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { transferCancelled += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { transferCancelled -= value; }
		}

		public event TwainEvent TransferComplete 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { transferComplete += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { transferComplete -= value; }
		}

		public event TwainEvent BatchComplete 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { batchComplete += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { batchComplete -= value; }
		}

		#endregion

		#region public properties

		public IntPtr ParentHwnd
		{
			get{return parentHwnd;}
			set{parentHwnd = value;}
		}

		public short MaxBatchCount
		{
			get{return maxBatchCount;}
			set{maxBatchCount = value;}
		}

		public bool ShowTwainUI
		{
			get{return showTwainUI;}
			set{showTwainUI = value;}
		}

		public int SourceCount
		{
			get{return 0;}
		}
		#endregion

		/// <summary>
		/// Non-null handlers are added to any already attached, so calling this twice makes a
		/// handler fire twice. The source manager is opened only after the parent window handle is
		/// stored.
		/// </summary>
		public void InitializeIt(IntPtr hWnd, TwainEvent batchComplete, TwainEvent transferCancelled, TwainEvent transferComplete, TwainEvent sourceClosed )
		{
			if (batchComplete != null) this.batchComplete += batchComplete;
			if (transferCancelled != null) this.transferCancelled += transferCancelled;
			if (transferComplete != null) this.transferComplete += transferComplete;
			if (sourceClosed != null) this.sourceClosed += sourceClosed;
			
			this.ParentHwnd = hWnd;
            OpenDSM();
		}

        /// <summary>
        /// Merges the device list with an optional extra entry and splits on commas; for example, a
        /// list "A,B" and extra "File" give {"A","B","File"}. An empty extra adds nothing, and a
        /// null one throws.
        /// </summary>
        public String[] GetTWAINDevices(String nonTwainDevice)
        {
            String listOfDevicesWithSeperator = GetTWAINDeviceList(",");
            if (nonTwainDevice.Length > 0)
            {
                listOfDevicesWithSeperator = listOfDevicesWithSeperator + "," + nonTwainDevice;
            }

            String[] listOfDevices = listOfDevicesWithSeperator.Split(",".ToCharArray());

            return listOfDevices;
        }

		public TwainCapability GetCapability(TwCapId capId) 
		{
			return TwainCapability.GetCapability(this, capId);
		}

		/// <summary>
		/// Returns Failure rather than throwing. A capability that cannot be read, is unsupported
		/// or has no data container ends early, and any exception, including one from a null
		/// capValue, is caught below.
		/// </summary>
		public TwRC SetSingleValueCapability(TwCapId capId, object capValue)
		{
			TwRC returnCode = TwRC.Failure;

			try 
			{
				Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "Attempting to set " + capId.ToString() + " (to " + capValue.ToString() + ")");
			
				TwainCapability twCap = GetCapability(capId);
				if (twCap == null)
				{
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceError, "Cannot grab TwainCapability for" + capId.ToString());
					return TwRC.Failure;
				}
				else if (twCap.IsSupported == false)
				{
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, capId.ToString() + " is not supported!" );
					return TwRC.Failure;
				}

                twCap.SelectCurrent();

				ITwainDataContainer itwain = twCap.GetTwainDataContainer();
				if (itwain==null) 
				{
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceError, "Cannot grab ITwainDataContainer for " + capId.ToString());
					return TwRC.Failure;
				}

				object obj = ConvertValueToProperTwType((TwType) itwain.ItemType, capValue);

				Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "SetSingleValue: " + capId.ToString() + 
					" (type: " + ((TwType) itwain.ItemType).ToString() + ", value: " + obj.ToString() + ")" );
				
				returnCode = twCap.SetSingleValue(obj);
				
				//cheat attempt for drivers misreporting type
				if (returnCode == TwRC.Failure && itwain.ItemType == (ushort) TwType.UInt16) 
				{
					//try TWTY_INT16
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "Cheat attempt 1 (in case of driver misreporting the data type as UInt16): force to (Int16)");
					// Retries run only after a plain failure on a UInt16 capability, first as
					// Int16 and then as UInt32; an exception inside a retry is swallowed and
					// leaves returnCode unchanged.
					obj = ConvertValueToProperTwType(TwType.Int16, capValue);
				
					try 
					{
                        returnCode = twCap.SetSingleValue(obj);
					} 
					catch 
					{
					}

					if (returnCode == TwRC.Failure ) 
					{
						//try TWTY_UINT32
						Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "Cheat attempt 2(in case of driver misreporting the data type as UInt16): force to (UInt32)");
						obj = ConvertValueToProperTwType(TwType.UInt32, capValue);
					
						try 
						{
							returnCode = twCap.SetSingleValue(obj);
						} 
						catch 
						{
						}
					}
				}
			
				if (returnCode == TwRC.Success) 
				{
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, capId.ToString() + "  set successfully");
				} 
				else 
				{
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceError, "Error setting " + capId.ToString() + "(rc=" + returnCode + ")");
				}

			} 
			catch (Exception ex) 
			{
				Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceError, "Error setting " + capId.ToString() + "\n" + ex.Message);
				returnCode = TwRC.Failure;
			}
			
			return returnCode;

		}

		/// <summary>
		/// Converts capValue to the .NET type for reqType. Every other type, Fix32 included, goes
		/// through decimal to a float wrapped in TwFix32, so 300 becomes TwFix32(300f). If
		/// conversion throws, as 70000 does for UInt16, the original value is returned unchanged.
		/// </summary>
		private object ConvertValueToProperTwType(TwType reqType, object capValue) 
		{
			try 
			{
				switch (reqType) 
				{
					case TwType.Bool:		capValue = Convert.ToBoolean(capValue);		break;
					case TwType.Int8:		capValue = Convert.ToSByte(capValue);		break;
					case TwType.UInt8:		capValue = Convert.ToByte(capValue);		break;
					case TwType.Int16:		capValue = Convert.ToInt16(capValue);		break;
					case TwType.UInt16:		capValue = Convert.ToUInt16(capValue);		break;
					case TwType.Int32:		capValue = Convert.ToInt32(capValue);		break;
					case TwType.UInt32:		capValue = Convert.ToUInt32(capValue);		break;
					default:  // we treat all other types as floats
						float val = (float) Convert.ToDecimal(capValue);
						capValue = new TwFix32(val);
						break;
				}
			} 
			catch 
			{
			}
			return capValue;
		}

        /// <summary>
        /// picNumber is reset so PictureIndex restarts at 0 for each scan. The transfer count is
        /// set to MaxBatchCount before the source is enabled, and the result of setting it is not
        /// checked.
        /// </summary>
        public void Scan(short ShowTainUI)
		{
			picNumber = 0;
			SetSingleValueCapability(TwCapId.CAP_XFERCOUNT, maxBatchCount);
			EnableSource(ShowTainUI);
		}

		public object[] GetResolutionList()
		{
			TwainCapability twCap = GetCapability(TwCapId.ICAP_XRESOLUTION);			
			if (twCap==null) 
			{
				return null;
			} 
			
			return twCap.GetValueList();
		}

		/// <summary>
		/// Only FrameNumber and the frame come from the caller; the document and page numbers are
		/// fixed at -1.
		/// </summary>
		public TwRC SetCustomSize(int FrameNumber,TwFrame sizeFrame)
		{
			TwRC retCode = TwRC.Failure;
			TwImageLayout imageSizes = new TwImageLayout();
			imageSizes.DocumentNumber = -1;
			imageSizes.PageNumber = -1;
			imageSizes.FrameNumber = FrameNumber;
			imageSizes.Frame = sizeFrame;

			retCode = SetImageLayoutFrame(imageSizes);
			return retCode;
		}

		/// <summary>
		/// A null layout yields an all-zero frame, so callers cannot tell a failed read from a
		/// zero-sized frame.
		/// </summary>
		public TwFrame GetCustomSize(int FrameNumber)
		{			
			TwImageLayout imageSizes = RetrieveImageLayoutFrame(FrameNumber);
			if (imageSizes != null) 
			{
				return imageSizes.Frame ;
			} 
			return new TwFrame(0f,0f,0f,0f);
		}
			
		#region Message Filtering 

		private void AddMessageFilter() 
		{
			if (!msgFilterAdded) 
			{
                msgFilterAdded = true;
				try 
				{
					Application.AddMessageFilter(this);
				}
				catch 
				{
				}
			}
		}

		private void RemoveMessageFilter() 
		{
			if (msgFilterAdded) 
			{
				try 
				{
					Application.RemoveMessageFilter(this);
				} 
				catch 
				{
				}
				msgFilterAdded = false;
			}
		}

		/// <summary>
		/// Returns false, letting the message go on to normal dispatch, unless a source is enabled
		/// and open. Otherwise the message is copied into the unmanaged WINMSG buffer and passed to
		/// the source through ProcessTwainEvent. True is returned for CloseRequest, CloseOk,
		/// DeviceEvent, TransferReady and Null, which removes the message from normal dispatch.
		/// </summary>
		public bool PreFilterMessage(ref Message m) 
		{
			if (!SourceEnabled || !HasSrcDS) 
			{
				return false;
			}
			
			Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, m.ToString());

			int pos = User32.GetMessagePos();

			winmsg.hwnd = m.HWnd;
			winmsg.message = m.Msg;
			winmsg.wParam = m.WParam;
			winmsg.lParam = m.LParam;
			winmsg.time = User32.GetMessageTime();
			// GetMessagePos packs x in the low 16 bits and y in the high 16, so 0x00C80064 gives x
			// = 100 and y = 200.
			winmsg.x = (short) pos;
			winmsg.y = (short)(pos >> 16);
			
			Marshal.StructureToPtr(winmsg, evtmsg.EventPtr, false);
			evtmsg.Message = 0;			

			TwainCommand cmd = ProcessTwainEvent(ref evtmsg);
			Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "cmd=" + cmd.ToString());
			// Convert TwainLayer command to command known to MessageFilter

			switch (cmd)
			{
				// Not means the message was not for the source and goes on to the application;
				// Null is consumed with no further action.
				case TwainCommand.Not:
					return false;
				case TwainCommand.CloseRequest:
					OnCloseRequest();
					return true;
				case TwainCommand.CloseOk:
					OnCloseOk();
					return true;
				case TwainCommand.DeviceEvent:
					OnDeviceEvent();
					return true;
				case TwainCommand.TransferReady:
					TransferImage();		
					return true;
				case TwainCommand.Null:
					return true;
			}
			return false;
		}

		//close the user interface, e.g. scan dialog window
		private void EndScanDialog()
		{
			Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "EndScanDialog();");

			DisableSource();
		}

		/// <summary>
		/// Both close paths close the data source and raise SourceClosed with null event arguments.
		/// </summary>
		private void OnCloseRequest() 
		{
			Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "OnCloseRequest();");
			CloseDS();
			if (sourceClosed != null) 
			{
				sourceClosed(this,null);
			}
		}

		private void OnCloseOk() 
		{
			//the close dialog button was pressed
			CloseDS();
			if (sourceClosed != null) 
			{
				sourceClosed(this,null);
			}
		}

		private void OnDeviceEvent() 
		{
			Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "OnDeviceEvent();" );
			// nothing
		}

		/// <summary>
		/// Loops while images are pending. A failed GetImageInfo stops it; CancelThis continues
		/// only while EndTransfer returns non-zero; CancelAll cancels and stops; DoTransfer
		/// continues while GetImage reports more pending.
		/// </summary>
		private void TransferImage()
		{
			bool loopImgXfer = true;
			while (loopImgXfer) 
			{
				Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "TransferImage loop");

				TwImageInfo info;

				TwRC returnCode = GetImageInfo(out info);
				Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "GetImageInfo=" + returnCode.ToString());

				if (returnCode == TwRC.Success) 
				{
					TwCSharp cmd = ShouldTransfer(info);
					Trace.WriteLineIf(TwGlobal.traceSwitch.TraceVerbose, "ShouldTransfer=" + cmd.ToString());

					switch (cmd) 
					{
						case TwCSharp.CancelThis:
							loopImgXfer = (EndTransfer() == 0) ? false : true;
							break;
						case TwCSharp.CancelAll:
							CancelTransfer();
							loopImgXfer = false;
							break;
						case TwCSharp.DoTransfer:
							loopImgXfer = GetImage(info);
							break;
					}
				}
				else 
				{
					loopImgXfer = false;
				}
			}
		}
		
		private TwCSharp ShouldTransfer(TwImageInfo info)
		{
			return TwCSharp.DoTransfer;
		}

		/// <devdoc>
		/// Returns true if we should loop; false if we're done.
		/// </devdoc>
		private bool GetImage(TwImageInfo iinf) 
		{
			IntPtr hDIB = IntPtr.Zero;
			TwainEventArgs e = new TwainEventArgs();

			bool endXfer = false;

			TwRC rc = GetImageHDib(ref hDIB);

			switch (rc)
			{
				case TwRC.XferDone:
					Trace.WriteLineIf(TwGlobal.TraceSwitch.TraceVerbose, "TwRC.XferDone");
					e.hDIB = hDIB;
					// PictureIndex takes the current count and then increments it, so the first
					// image of a scan gets 0.
					e.PictureIndex = picNumber++;
					// The count EndTransfer returns decides what follows: non-zero keeps
					// TransferImage looping, and zero ends the batch below.
					e.PendingTranferCount = EndTransfer();

					if (transferComplete != null) 
					{
						transferComplete(this, e);
					}
					endXfer = true;
					break;
				case TwRC.Cancel:
					CancelTransfer();
					e.PendingTranferCount = 0;
					break;
				// Failure returns at once, without closing the source or raising any event.
				case TwRC.Failure:
					return false;
				// CheckStatus leaves the pending count at 0, so it falls into the cancellation
				// path below.
				case TwRC.CheckStatus:
					break;
			}

			// With nothing pending, the source is disabled and closed. Then BatchComplete is
			// raised if an image arrived in this call, or TransferCancelled otherwise; for
			// example, if EndTransfer returns 1 and then 0, the second image ends the batch.
			if (e.PendingTranferCount == 0) 
			{
				//end the scan dialog
				EndScanDialog();

				//close the data source
				CloseDS();

				//end the scan activities
				if (endXfer) 
				{
					if (batchComplete != null) 
					{
						batchComplete(this, e);
					}
				} 
				else 
				{
					if (transferCancelled != null) 
					{
						transferCancelled(this, e);
					}
				}
			}

			return (e.PendingTranferCount == 0) ? false : true;
		}

		#endregion Message filtering
	}
}
