namespace ScanToPDF.Plugin.MetaDataPlugin
{
	using System.Drawing;
	using System.Windows.Forms;

	internal interface IDynaControl
	{
		DynaField DynaField{ get; set; }
		object[] ValueList{ set; }
		string StringValue{ get; set; }
		object Value{ get; set; }
		CharacterCasing CharacterCasing{ set; }
		bool Focus();
		// Raised by each control as the Control events of the same names.
		event System.ComponentModel.CancelEventHandler Validating;
		event KeyPressEventHandler KeyPress;

		int Top{get;set;}
		int Height{get;set;}
		/// <summary>
		/// Satisfied in each control by the Font inherited from Control.
		/// </summary>
		Font Font{get;set;}
	}
}
