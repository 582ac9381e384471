/*
 * Represents a PDF checkbox or radio widget whose state lives in the raw annotation dictionary:
 * /AP holds appearance streams keyed by state name, /AS holds the current state, and /V on the
 * field holds the selected value. The internal constructor takes the export value from the state
 * key in /AP /N. If the parent field has an /Opt array and that key is an in-range integer, the
 * export value comes from /Opt and the state name becomes "/index". The Checked setter walks every
 * widget of the field, so widgets sharing an export value switch together. The six appearance
 * properties write into /AP through SetAppearance, fnUpdateFromRaw loads them back, and
 * UpdateAppearance redraws each existing stream.
 */
using System;
using System.Globalization;
using System.Text;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Represents a check widget (checkbox or radio box).
	/// </summary>
	public class PDFCheckWidget : PDFFieldWidget
	{
		/// <summary>
		/// Position in the parent /Opt array that the export value came from, or -1 when the state
		/// name itself is the export value; this choice decides how CheckedAppearanceName and
		/// Checked build the state name and where ExportValue writes.
		/// </summary>
		private int _index;
		/// <summary>
		/// The parent field's /Opt array, assigned only by the internal constructor; the indexed
		/// branch of the ExportValue setter writes into it.
		/// </summary>
		private PDFArray _kids;
		/// <summary>
		/// Text that identifies the checked state; it stays "Yes" unless the raw /AP /N dictionary
		/// supplies another key.
		/// </summary>
		protected string exportValue;
		/// <summary>
		/// Streams for the remaining state and mode pairs; the checked normal stream uses the
		/// inherited appearance field. Null means that state has no stream of its own.
		/// </summary>
		private PDFAnnotationAppearance normalOffAppearance;
		private PDFAnnotationAppearance rolloverAppearance;
		private PDFAnnotationAppearance rolloverOffAppearance;
		private PDFAnnotationAppearance downAppearance;
		private PDFAnnotationAppearance downOffAppearance;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFCheckWidget"/> class.
		/// </summary>
		public PDFCheckWidget()
		{
			// With this default, a new widget that is checked gets the state name "/Yes".
			exportValue = "Yes";
			_index = -1;
		}

		internal PDFCheckWidget(PDFCosObject rawWidget)
			: base(rawWidget)
		{
			exportValue = "Yes";
			_index = -1;

			// Example: /N keys /Off and /0 and a parent /Opt with two entries: "0" parses to 0,
			// which is less than 2, so exportValue becomes entry 0 of /Opt and _index 0. With a
			// key of /Yes, parsing fails, so exportValue stays "Yes" and _index stays -1.
			PDFDictionary ap = RawAnnotation["/AP"] as PDFDictionary;
			if (ap != null)
			{
				PDFDictionary n = ap["/N"] as PDFDictionary;
				if (n != null)
				{
					// Only the first key other than /Off is used, because every path inside the if
					// ends in break. If /N holds only /Off, the export value stays "Yes".
					string[] keys = n.Keys;
					foreach (string key in keys)
					{
						if (key != "/Off")
						{
							// Substring(1) drops the leading slash of the name before unescaping
							// it.
							exportValue = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(key.Substring(1));

							PDFDictionary parent = RawAnnotation["/Parent"] as PDFDictionary;
							if (parent == null)
								break;

							_kids = parent["/Opt"] as PDFArray;
							if (_kids == null)
								break;

							int exportValueIndex = -1;
							// A state name that does not parse as an integer is treated as the
							// export value itself, not as an index into /Opt.
							if (!Int32.TryParse(exportValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out exportValueIndex))
							    break;
							// An index past the end of /Opt leaves the unescaped key as the export
							// value and _index at -1.
							if (exportValueIndex >= _kids.Length)
							    break;

							exportValue = _kids.nameItem(exportValueIndex);
							_index = exportValueIndex;

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Key under which the checked streams are stored in /AP. Example: export value "Yes" with
		/// _index -1 gives "/Yes". _index 2 gives "/2" whatever the export text is, so renaming an
		/// /Opt-backed export value leaves its state key unchanged.
		/// </summary>
		internal string CheckedAppearanceName
		{
			get 
			{
				string str = "";
				if (_index == -1)
				{
					str = "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(this.ExportValue);
				}
				else
				{
					str = "/" + _index;
				}

				return str;
			}
		}

		/// <summary>
		/// Reads /AS, or "/Off" when it is missing. The setter writes only on a real change, and it
		/// copies the state into this widget's own /V only when that dictionary already holds a
		/// non-empty /V.
		/// </summary>
		internal string AppearanceState
		{
			get
			{
				return RawAnnotation.GetString("/AS", "/Off");
			}
			set
			{
				if (value != this.AppearanceState)
				{
					RawAnnotation.SetName("/AS", value);
					if (RawAnnotation.GetString("/V", "") != "")
					{
						RawAnnotation.SetName("/V", value);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the check symbol style.
		/// </summary>
		public PDFCheckSymbolStyle CheckSymbolStyle
		{
			get
			{
				// Custom is returned when /MK or /CA is missing or /CA holds a code not listed
				// below. The getter table and the setter table must stay inverses of each other,
				// or a value read back would differ from the value set.
				PDFCheckSymbolStyle checkSymbolStyle = PDFCheckSymbolStyle.Custom;
				PDFDictionary mk = RawAnnotation["/MK"] as PDFDictionary;
				if (mk != null)
				{
					string sCA = mk.GetString("/CA", "");
					switch (sCA)
					{
						case "4":
							checkSymbolStyle = PDFCheckSymbolStyle.Check;
							break;
						case "l":
							checkSymbolStyle = PDFCheckSymbolStyle.Circle;
							break;
						case "8":
							checkSymbolStyle = PDFCheckSymbolStyle.Cross;
							break;
						case "6":
							checkSymbolStyle = PDFCheckSymbolStyle.Cross2;
							break;
						case "7":
							checkSymbolStyle = PDFCheckSymbolStyle.Cross3;
							break;
						case "u":
							checkSymbolStyle = PDFCheckSymbolStyle.Diamond;
							break;
						case "n":
							checkSymbolStyle = PDFCheckSymbolStyle.Square;
							break;
						case "H":
							checkSymbolStyle = PDFCheckSymbolStyle.Star;
							break;
					}
				}

				return checkSymbolStyle;
			}
			set
			{
				// Custom removes /CA and deletes /MK when that leaves it empty; any other style
				// creates /MK when needed and stores its one-character code in /CA.
				if (value != PDFCheckSymbolStyle.Custom)
				{
					PDFDictionary mkDict = RawAnnotation["/MK"] as PDFDictionary;
					if (mkDict == null)
					{
						mkDict = new PDFDictionary();
						RawAnnotation["/MK"] = mkDict;
					}

					// This starting value means any enum member not listed below gets the same
					// code as Check.
					string sCA = "4";
					switch (value)
					{
                        case PDFCheckSymbolStyle.Check:   sCA = "4"; break;
						case PDFCheckSymbolStyle.Circle:  sCA = "l"; break;
						case PDFCheckSymbolStyle.Cross:   sCA = "8"; break;
						case PDFCheckSymbolStyle.Cross2:  sCA = "6"; break;
						case PDFCheckSymbolStyle.Cross3:  sCA = "7"; break;
						case PDFCheckSymbolStyle.Diamond: sCA = "u"; break;
						case PDFCheckSymbolStyle.Square:  sCA = "n"; break;
						case PDFCheckSymbolStyle.Star:    sCA = "H"; break;
					}
					mkDict.SetString("/CA", sCA);
				}
				else
				{
					PDFDictionary mkDict = RawAnnotation["/MK"] as PDFDictionary;
					if (mkDict != null)
					{
						mkDict.RemoveObject("/CA");
						if (mkDict.Count == 0)
						{
							RawAnnotation.RemoveObject("/MK");
						}
					}
				}

				// The streams are redrawn on every set, including Custom. DrawSymbol has no Custom
				// case, so a Custom checked stream gets only its background and border.
				UpdateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the export value. Export value is the value used when the widget is checked.
		/// </summary>
		public string ExportValue
		{
			get { return exportValue; }
			set
			{
				if (exportValue == null || exportValue.Length == 0)
				{
					throw new ArgumentException("ExportValue cannot be null or an empty string for a check widget.");
				}

				// When _index is -1 the export value is the /N state key, so the stream under the
				// old escaped key is moved to the new key. The old name is built before the field
				// is assigned, since afterwards it would come from the new value.
				if (_index == -1)
				{
					string checkedStateName = "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(this.ExportValue);
					exportValue = value;

					PDFDictionary ap = RawAnnotation["/AP"] as PDFDictionary;
					if (ap != null)
					{
						PDFDictionary n = ap["/N"] as PDFDictionary;
						if (n != null)
						{
							Cos.PDFObject obj = n[checkedStateName];
							n.RemoveObject(checkedStateName);
							n["/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(exportValue)] = obj;
						}
					}
				}
				else
				{
					// For an /Opt-backed widget the state key stays "/index"; only the /Opt entry
					// is replaced, as a PDFString.
					exportValue = value;
					_kids[_index] = new PDFString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [checked].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [checked]; otherwise, <c>false</c>.
		/// </value>
		public bool Checked
		{
			get 
			{
				// Checked means /AS equals the state name built from the export value, or from the
				// /Opt index when one is set.
				if (_index == -1)
					return this.AppearanceState == "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(this.ExportValue);
				else
					return this.AppearanceState == "/" + _index;
			}
			set
			{
				// A widget field object without a /T name is treated as a kid, so /V is read and
				// written on its /Parent instead.
				PDFCosObject fieldObject = this.Field.FieldObject;
				if (fieldObject.Dictionary.GetString("/T", "") == "")
					fieldObject = fieldObject.Dictionary["/Parent"] as PDFCosObject;

				if (value)
				{
					// /V is reset first, so it stays /Off if no widget matches the export value.
					fieldObject.Dictionary.SetName("/V", "/Off");

					// set all widget appearance states to off, except the widgets with this export value
					for (int i = 0; i < this.Field.Widgets.Count; i++)
					{
						PDFCheckWidget widget;

						widget = this.Field.Widgets[i] as PDFCheckWidget;
                        if (widget.ExportValue == this.ExportValue)
						{
							widget.AppearanceState = widget.CheckedAppearanceName;
							fieldObject.Dictionary.SetName("/V", widget.AppearanceState);						
						}
						else
						{
							widget.AppearanceState = "/Off";
						}
					}
				}
				else
				{
					// Unchecking touches only widgets with this export value, and the others keep
					// their state. /V is cleared only when it equals that widget's state, so a
					// different selected value survives.
					for (int i = 0; i < this.Field.Widgets.Count; i++)
					{
						PDFCheckWidget widget;

						widget = this.Field.Widgets[i] as PDFCheckWidget;
						if (widget.ExportValue == this.ExportValue)
						{
							// This comparison must run before /AS is set to /Off; afterwards
							// AppearanceState would read /Off and the match against /V would be
							// lost.
							if (fieldObject.Dictionary.GetString("/V", "") == widget.AppearanceState)
							{
								fieldObject.Dictionary.SetName("/V", "/Off");	
							}

							widget.AppearanceState = "/Off";
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation normal mode appearance used when the widget annotation is checked state.
		/// </summary>
		public override PDFAnnotationAppearance Appearance
		{
			get
			{
				return this.appearance;
			}
			set
			{
				// Routes the inherited Appearance property to the checked normal stream so it is
				// registered in /AP /N.
				this.CheckedNormalAppearance = value;
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation normal mode appearance used when the widget annotation is checked state.
		/// </summary>
		public PDFAnnotationAppearance CheckedNormalAppearance
		{
			get
			{
				return this.appearance;
			}
			set
			{
				// Assigning the same instance again does not rewrite /AP; null removes the stream
				// through SetAppearance.
				if (!object.ReferenceEquals(this.appearance, value))
				{
					this.appearance = value;
					SetAppearance("/N", CheckedAppearanceName, this.appearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation normal mode appearance used when the widget annotation is unchecked state.
		/// </summary>
		public PDFAnnotationAppearance UncheckedNormalAppearance
		{
			get
			{
				return normalOffAppearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.normalOffAppearance, value))
				{
					this.normalOffAppearance = value;
                    // Unchecked streams are always keyed /Off, whatever the export value.
                    SetAppearance("/N", "/Off", this.normalOffAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation rollover mode appearance used when the widget annotation is checked state.
		/// </summary>
		public PDFAnnotationAppearance CheckedRolloverAppearance
		{
			get
			{
				return rolloverAppearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.rolloverAppearance, value))
				{
					this.rolloverAppearance = value;
                    SetAppearance("/R", CheckedAppearanceName, this.rolloverAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation rollover mode appearance used when the widget annotation is unchecked state.
		/// </summary>
		public PDFAnnotationAppearance UncheckedRolloverAppearance
		{
			get
			{
				return rolloverOffAppearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.rolloverOffAppearance, value))
				{
					this.rolloverOffAppearance = value;
                    SetAppearance("/R", "/Off", this.rolloverOffAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation down mode appearance used when the widget annotation is checked state.
		/// </summary>
		public PDFAnnotationAppearance CheckedDownAppearance
		{
			get
			{
				return downAppearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.downAppearance, value))
				{
					this.downAppearance = value;
                    SetAppearance("/D", CheckedAppearanceName, this.downAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets the widget annotation down mode appearance used when the widget annotation is unchecked state.
		/// </summary>
		public PDFAnnotationAppearance UncheckedDownAppearance
		{
			get
			{
				return downOffAppearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.downOffAppearance, value))
				{
					this.downOffAppearance = value;
                    SetAppearance("/D", "/Off", this.downOffAppearance);
				}
			}
		}

		/// <summary>
		/// Strips the first character, escapes the rest and adds the slash back; for example "/2"
		/// becomes "2" and then "/2" again. A non-null appearance stores its container object under
		/// /AP, then the mode, then the state, creating both dictionaries if needed. Null removes
		/// that entry and drops the mode dictionary once it is empty, but /AP itself is kept.
		/// </summary>
		private void SetAppearance(string appearanceMode, string stateName, PDFAnnotationAppearance aS)
		{
			// Callers pass names that begin with "/"; an empty string would make Substring(1)
			// throw.
			stateName = stateName.Substring(1);
			stateName = GARSALIX.Components.PDF4NET.PDFIO.EscapeName(stateName);
			stateName = "/" + stateName;

			if (aS != null)
			{
				PDFDictionary ap = RawAnnotation["/AP"] as PDFDictionary;
				if (ap == null)
				{
					ap = new PDFDictionary();
					RawAnnotation["/AP"] = ap;
				}

				PDFDictionary normal = ap[appearanceMode] as PDFDictionary;
				if (normal == null)
				{
					normal = new PDFDictionary();
					ap[appearanceMode] = normal;	
				}

                normal[stateName] = ((PDFGraphicsContainer)aS).GraphicsContainerObject;
			}
			else
			{
				PDFDictionary ap = RawAnnotation["/AP"] as PDFDictionary;
				if (ap != null)
				{
					PDFDictionary normal = ap[appearanceMode] as PDFDictionary;
					if (normal != null)
					{
						normal.RemoveObject(stateName);
						if (normal.Count == 0)
						{
							ap.RemoveObject(appearanceMode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the appearance fields from the raw /AP streams. The /Off key fills the
		/// unchecked field of each mode, and any other key fills the checked field, so with several
		/// such keys the last one in Keys order wins. Modified is cleared so that streams just
		/// loaded count as unchanged.
		/// </summary>
		internal override void fnUpdateFromRaw()
		{
			PDFDictionary ap = RawAnnotation["/AP"] as PDFDictionary;
			if (ap != null)
			{
				PDFDictionary normal = ap["/N"] as PDFDictionary;
				if (normal != null)
				{
					string[] keys = normal.Keys;
					foreach (string key in keys)
					{
						if (key == "/Off")
						{
							PDFCosObject content = normal[key] as PDFCosObject;
							if (content != null)
							{
                                normalOffAppearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)normalOffAppearance).GraphicsContainerObject.Modified = false;
							}
						}
						else
						{
							PDFCosObject content = normal[key] as PDFCosObject;
							if (content != null)
							{
								appearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)appearance).GraphicsContainerObject.Modified = false;
							}
						}
					}
				}

				// The rollover dictionary follows the same rules as /N.
				PDFDictionary rollover = ap["/R"] as PDFDictionary;
				if (rollover != null)
				{
					string[] keys = rollover.Keys;
					foreach (string key in keys)
					{
						if (key == "/Off")
						{
							PDFCosObject content = rollover[key] as PDFCosObject;
							if (content != null)
							{
                                rolloverOffAppearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)rolloverOffAppearance).GraphicsContainerObject.Modified = false;
							}
						}
						else
						{
							PDFCosObject content = rollover[key] as PDFCosObject;
							if (content != null)
							{
                                rolloverAppearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)rolloverAppearance).GraphicsContainerObject.Modified = false;
							}
						}
					}
				}

				// The down dictionary follows the same rules as /N.
				PDFDictionary down = ap["/D"] as PDFDictionary;
				if (down != null)
				{
					string[] keys = down.Keys;
					foreach (string key in keys)
					{
						if (key == "/Off")
						{
							PDFCosObject content = down[key] as PDFCosObject;
							if (content != null)
							{
                                downOffAppearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)downOffAppearance).GraphicsContainerObject.Modified = false;
							}
						}
						else
						{
							PDFCosObject content = down[key] as PDFCosObject;
							if (content != null)
							{
                                downAppearance = new PDFAnnotationAppearance(content);
                                ((PDFGraphicsContainer)downAppearance).GraphicsContainerObject.Modified = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The checked normal stream is always present: if it is missing, the Appearance setter
		/// creates it and registers it in /AP /N. The other five are redrawn only if they already
		/// exist, so this method never adds off, rollover or down streams.
		/// </summary>
		internal override void UpdateAppearance()
		{
			if (appearance == null)
				Appearance = new PDFAnnotationAppearance();

			UpdateAppearance(appearance, "/N", true);

			if (normalOffAppearance != null)
				UpdateAppearance(normalOffAppearance, "/N", false);

			if (rolloverAppearance != null)
				UpdateAppearance(rolloverAppearance, "/R", true);

			if (rolloverOffAppearance != null)
				UpdateAppearance(rolloverOffAppearance, "/R", false);

			if (downAppearance != null)
				UpdateAppearance(downAppearance, "/D", true);

			if (downOffAppearance != null)
				UpdateAppearance(downOffAppearance, "/D", false);
		}

		private void UpdateAppearance(PDFAnnotationAppearance appearance, string normalMode, bool isChecked)
		{
			// A widget with an empty rectangle is left untouched, keeping any existing stream
			// content.
			if(this.PDFRectangle.IsEmpty) return;

		    PDFRectangle bBox = this.LogicalRectangle;

		    // A width or height that is zero or negative keeps the appearance's previous size.
		    if (bBox.Width > 0)
		    {
		        appearance.Width = bBox.Width;
		    }

		    if (bBox.Height > 0)
		    {
		        appearance.Height = bBox.Height;
		    }

		    // Every call clears the canvas and writes the whole stream again, and stores the
		    // matrix from GetMatrixArray in /Matrix.
		    appearance.Canvas.Clear();
			PDFArray matrix = GetMatrixArray();
			((PDFGraphicsContainer)appearance).GraphicsContainerObject.Dictionary["/Matrix"] = matrix;

			DrawBackground(appearance);

			// The down mode passes true to DrawBorder. The rectangle it returns bounds the symbol.
			PDFRectangle clipRect = DrawBorder(appearance, normalMode == "/D");

			// Unchecked streams get only background and border.
			if (isChecked)
			{
				DrawSymbol(appearance, clipRect);
			}

            // Compression runs after all drawing has been written. The stream bytes and the
            // /Filter name are set together so readers decode the content.
            appearance.Canvas.RawStream.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(appearance.Canvas.RawStream.Stream);
            appearance.Canvas.RawStream.Dictionary.SetName("/Filter", "/FlateDecode");
		}

		/// <summary>
		/// Insets the symbol 2 units on each side; for example, a border rectangle of 0,0,20,20
		/// becomes 2,2,18,18, which is 16 wide. Nothing is drawn when TextColor is null. Both
		/// stroking and non-stroking colour are set because some symbols are filled and the crosses
		/// are stroked.
		/// </summary>
		private void DrawSymbol(PDFAnnotationAppearance appearance, PDFRectangle rect)
		{
			rect.LLX = rect.LLX + 2;
			rect.LLY = rect.LLY + 2;
			rect.URX = rect.URX - 2;
			rect.URY = rect.URY - 2;

			PDFDeviceColor borderColor  = this.TextColor;
			if (borderColor != null)
			{
                PdfContent.ContentOperatorWriter.SetStrokingColor(appearance.Canvas.RawStream.InternalStream, borderColor);
                PdfContent.ContentOperatorWriter.SetStrokingColorSpace(appearance.Canvas.RawStream.InternalStream, borderColor);
                PdfContent.ContentOperatorWriter.SetNonStrokingColorSpace(appearance.Canvas.RawStream.InternalStream, borderColor);
                PdfContent.ContentOperatorWriter.SetNonStrokingColor(appearance.Canvas.RawStream.InternalStream, borderColor);

				// PDFCheckSymbolStyle.Custom has no case here, so no symbol is drawn for it.
				switch (this.CheckSymbolStyle)
				{
					case PDFCheckSymbolStyle.Check:
                        // These four matrices move the origin to the top-left of rect and scale
                        // the fixed path below to the rect's size. They then shift it and flip the
                        // y axis, so the path's own coordinates grow downward.
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, 1, rect.LLX, rect.URY);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, rect.Width / 11.830000, 0, 0, rect.Height / 11.426000d, 0, 0);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, 1, -1.3007813, 1.4000387);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, -1, 0, 0);

                        string content = "12.867188 1.4000387 m 13.130859 1.85707 l 11.414063 3.0699606 9.8232422 4.6051168 8.3583984 6.4625387 c 6.8935547 8.3199606 5.8359375 10.139297 5.1855469 11.920547 c 4.7988281 12.175429 l 4.4648438 12.392226 4.1777344 12.609023 3.9375 12.82582 c 3.8964844 12.614882 3.7822266 12.275039 3.5947266 11.806289 c 3.3925781 11.305312 l 2.953125 10.221328 2.5825195 9.4640036 2.2807617 9.0333395 c 1.9790039 8.6026754 1.6523438 8.3697653 1.3007813 8.334609 c 1.7753906 7.9010153 2.1884766 7.6842184 2.5400391 7.6842184 c 3.0263672 7.6842184 3.5595703 8.3375387 4.1396484 9.6441793 c 4.4560547 10.347304 l 5.4931641 8.4898825 6.7456055 6.778945 8.2133789 5.2144918 c 9.6811523 3.6500387 11.232422 2.3785543 12.867188 1.4000387 c f ";
						GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, content);
						break;
					case PDFCheckSymbolStyle.Circle:
                        // The ellipse fills the inset rectangle.
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFEllipse(appearance.Canvas.RawStream.InternalStream, rect.LLX, rect.LLY, rect.Width, rect.Height, 0);
                        PDFCommandSyntax.FillPath(appearance.Canvas.RawStream.InternalStream);
						break;
					case PDFCheckSymbolStyle.Cross:
					// The three cross styles draw the same shape here; they differ only in the /CA
					// code stored.
					case PDFCheckSymbolStyle.Cross2:
					case PDFCheckSymbolStyle.Cross3:
                        PdfContent.ContentOperatorWriter.SetLineWidth(appearance.Canvas.RawStream.InternalStream, 1.0);
                        // Two diagonals from corner to corner, stroked with a line width of 1.
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFMoveTo(appearance.Canvas.RawStream.InternalStream, rect.LLX, rect.LLY); GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFLineTo(appearance.Canvas.RawStream.InternalStream, rect.URX, rect.URY);
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFMoveTo(appearance.Canvas.RawStream.InternalStream, rect.LLX, rect.URY); GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFLineTo(appearance.Canvas.RawStream.InternalStream, rect.URX, rect.LLY);
                        PDFCommandSyntax.StrokePath(appearance.Canvas.RawStream.InternalStream);
						break;
					case PDFCheckSymbolStyle.Diamond:
                        // The diamond joins the midpoints of the four sides; the fill operator
                        // closes the open path.
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFMoveTo(appearance.Canvas.RawStream.InternalStream, rect.LLX, rect.LLY + rect.Height / 2);
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFLineTo(appearance.Canvas.RawStream.InternalStream, rect.LLX + rect.Width / 2, rect.URY);
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFLineTo(appearance.Canvas.RawStream.InternalStream, rect.URX, rect.LLY + rect.Height / 2);
                        GARSALIX.Components.PDF4NET.Graphics.Shapes.MemoryStreamExt.PDFLineTo(appearance.Canvas.RawStream.InternalStream, rect.LLX + rect.Width / 2, rect.LLY);
                        PDFCommandSyntax.FillPath(appearance.Canvas.RawStream.InternalStream);
						break;
					case PDFCheckSymbolStyle.Square:
                        PdfContent.ContentOperatorWriter.AppendRectangle(appearance.Canvas.RawStream.InternalStream, rect.LLX, rect.LLY, rect.Width, rect.Height, 0);
                        PDFCommandSyntax.FillPath(appearance.Canvas.RawStream.InternalStream);
						break;
					case PDFCheckSymbolStyle.Star:
                        // The star uses the same pattern of matrices as Check to fit its fixed
                        // path into rect.
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, 1, rect.LLX, rect.URY);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, rect.Width / 11.900000, 0, 0, rect.Height / 11.324000, 0, 0);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, 1, -1.7688802, 3.052578);
                        PDFCommandSyntax.Concat(appearance.Canvas.RawStream.InternalStream, 1, 0, 0, -1, 0, 0);

                        string content1 = "7.71875 3.052578 m 9.1236982 7.3774481 l 13.66862 7.3774481 l 9.9954424 10.051928 l 11.400391 14.376797 l 7.71875 11.702318 l 4.0371094 14.376797 l 5.4420571 10.051928 l 1.7688802 7.3774481 l 6.3138022 7.3774481 l f";
						GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, content1);
						break;
				}
			}
		}

		/// <summary>
		/// With no font given, ZapfDingbats at size 0, which in PDF means auto-size, is put in
		/// front of the base default appearance string.
		/// </summary>
		internal override string GetDefaultAppearanceString(PDFFontBase content, PDFDeviceColor borderColor)
		{
            string appearanceSettings = base.GetDefaultAppearanceString(content, borderColor);
			if (content == null)
				appearanceSettings = "/ZapfDingbats 0 Tf " + appearanceSettings;

			return appearanceSettings;
		}
	}
}
