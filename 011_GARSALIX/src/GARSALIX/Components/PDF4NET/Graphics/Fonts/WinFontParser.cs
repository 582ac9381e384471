/*
 * Reads TrueType tables for a GDI font by asking GDI for the raw table data instead of parsing a
 * file. ReadTableDirectory creates a display device context and selects the font's HFONT into it.
 * It then calls ReadTables, which reaches FindTable; FindTable fetches each missing table with
 * GetFontData and caches it. While the context is still valid, it also loads the glyph and hinting
 * tables. The finally block frees both handles, so every GDI read has to happen inside
 * ReadTableDirectory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Summary description for WinFontParser.
    /// </summary>
    internal class WinFontParser: TrueTypeFontParser
	{
		private Font m_gdiFont;
		/// <summary>
		/// Both handles are created in ReadTableDirectory and deleted at its end.
		/// </summary>
		private IntPtr m_deviceContext;
		private IntPtr m_hfont;

		#region DllImport
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

		[DllImport("gdi32.dll")]
		public static extern int DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int DeleteObject(IntPtr ho);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr ho);

		[DllImport("gdi32.dll")]
		public static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset,
			[In, Out] Byte[] buffer, uint cbData);
		#endregion

		internal WinFontParser(Font gdiFont)
		{
			m_gdiFont = gdiFont;
		}

		protected override void ReadTableDirectory()
		{
			try
			{
				m_deviceContext = CreateDC("DISPLAY", null, null, IntPtr.Zero);
				m_hfont = m_gdiFont.ToHfont();
				// Selecting the font into the context is what makes GetFontData return this font's
				// tables.
				SelectObject(m_deviceContext, m_hfont);

				tableDirectory = new Dictionary<string, TableDirectoryEntry>();
				ReadTables();

				// here we are getting these to immediately dump memory
				tableDirectory["loca"] = this.LoadTable("loca");
				// These loads stay inside the try so they still run against a live device context.
				tableDirectory["glyf"] = this.LoadTable("glyf");
				tableDirectory["cvt "] = this.LoadTable("cvt ");
				tableDirectory["fpgm"] = this.LoadTable("fpgm");
				tableDirectory["prep"] = this.LoadTable("prep");

				fontReader = null;
			}
			finally
			{
				// Runs even if ReadTables throws, so the HFONT and the device context are released
				// on every path.
				DeleteObject(m_hfont);
				DeleteDC(m_deviceContext);
			}
		}

		protected override TableDirectoryEntry FindTable(string tagName)
		{
			TableDirectoryEntry table = null;
			if(this.TableDirectory.ContainsKey(tagName))
				table = this.TableDirectory[tagName];
			else
			{
				byte[] arrayBytes = ReadFontTable(tagName);
				if(arrayBytes != null)
				{
					// The shared reader is pointed at a stream holding only this table, so table
					// data starts at position 0 and offset stays 0.
					fontStream = new MemoryStream(arrayBytes);
					fontReader = new BinaryReader(fontStream);

					table = new TableDirectoryEntry();
					table.length = (uint)arrayBytes.Length;
					table.data = arrayBytes;
					this.TableDirectory[tagName] = table;
				}
			}
			return table;
		}

		private byte[] ReadFontTable(string tagName)
		{
			uint tag = GdiTableTag(tagName);
			// A null buffer with size 0 asks GDI for the table's length; 0xFFFFFFFF is GDI_ERROR,
			// which is returned when, for example, the font has no such table.
			uint length = GetFontData(m_deviceContext, tag, 0, null, 0);
			if(length == 0xFFFFFFFF)
			{
				return null;
			}

			byte[] retval = new byte[length];
			// The second call fills the buffer, now sized to the length reported above.
			GetFontData(m_deviceContext, tag, 0, retval, length);

			return retval;
		}
	}
}
