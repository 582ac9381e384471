/*
 * Models the DeviceRGB, DeviceCMYK and DeviceGray color spaces. Each constructor records the
 * device kind both in deviceType and in the base class's type. ConvertToRGB later branches on that
 * type to turn a component array into an RGB color.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;


namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// This class provides basic actions for manipulation with device color space objects
	/// </summary>
	public class PDFDeviceColorSpace : PDFColorSpace
	{
		#region Declarations

		PDFDeviceColorSpaceType deviceType;
		#endregion

		#region Constructors

		internal PDFDeviceColorSpace(PDFName rawColorSpace)
			: base(rawColorSpace)
		{
			// Matching uses the full name value including the leading slash, which is the same
			// form that Name produces.
			switch (rawColorSpace.Value)
			{
				case "/DeviceRGB":
					this.deviceType = PDFDeviceColorSpaceType.DeviceRGB;
					break;
				case "/DeviceCMYK":
					this.deviceType = PDFDeviceColorSpaceType.DeviceCMYK;
					break;
				case "/DeviceGray":
					this.deviceType = PDFDeviceColorSpaceType.DeviceGray;
					break;
			}
			// The cast relies on each PDFDeviceColorSpaceType member having the same numeric value
			// as the PDFColorSpaceType member of the same name, since ConvertToRGB compares type
			// against PDFColorSpaceType values.
			type = (PDFColorSpaceType)this.deviceType;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFDeviceColorSpace"/> class
		/// with specified deviceType
		/// </summary>
		/// <param name="deviceType">Type of the device within the color space</param>
		public PDFDeviceColorSpace(PDFDeviceColorSpaceType deviceType)
			: base(new PDFName("/" + deviceType.ToString()))
		{
			this.deviceType = deviceType;
			type = (PDFColorSpaceType)deviceType;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets <see cref="PDFDeviceColorSpaceType"/>
		/// </summary>
		public PDFDeviceColorSpaceType DeviceType
		{
			get { return deviceType; }
		}
		#endregion

		#region Methods

		#region Overrides
		/// <summary>
		/// Two instances are equal when their device kinds match, whatever name object each was
		/// built from.
		/// </summary>
		public override bool Equals(object obj)
		{
			PDFDeviceColorSpace other = (obj as PDFDeviceColorSpace);
			if (other == null)
				return false;

			return this.DeviceType == other.DeviceType;
		}
		#endregion
		#endregion

		internal override string Name
		{
			get { return "/" + deviceType.ToString(); }
		}

		internal override PDFRgbColor ConvertToRGB(double[] components)
		{
			PDFColor result = null;
			// Components are read from the end of the array, so extra leading values are ignored.
			// For RGB {0.5, 1, 0}, each value is scaled by 255, has 0.5 added and is cast to byte,
			// giving 128, 255, 0.
			int n = components.Length;
			if (type == PDFColorSpaceType.DeviceRGB && n >= 3)
				result = new PDFRgbColor((byte)(255.0 * components[n - 3] + 0.5),
					(byte)(255.0 * components[n - 2] + 0.5),
					(byte)(255.0 * components[n - 1] + 0.5));
			if (type == PDFColorSpaceType.DeviceCMYK && n >= 4)
				result = new PDFCmykColor(components[n - 4], components[n - 3], components[n - 2], components[n - 1]);
			if (type == PDFColorSpaceType.DeviceGray && n >= 1)
				result = new PDFGrayColor(components[n - 1]);
			// Fewer components than the device kind needs yield black.
			if (result == null)
				result = new PDFRgbColor(0, 0, 0);
			return result.GetRgb();
		}
	}
}
