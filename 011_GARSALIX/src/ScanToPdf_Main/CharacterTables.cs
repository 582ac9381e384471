/*
 * Holds shared character and string tables as static fields, either single arrays or jagged arrays
 * of arrays; none has an initializer here, so each stays null until something assigns it.
 */
namespace ScanToPdf_Main
{
	internal partial class CharacterTables
	{
		internal static char[][] GlyphGroups;

		internal static char[] FieldSeparators;

		internal static char[] LineBreaks;

		internal static string[] FieldNames;

		internal static char[] Quotes;

		internal static string[] KeyNames;

		internal static char[] Brackets;

		internal static char[] Whitespace;

		/// <summary>
		/// Jagged arrays: each inner array is separate and may have its own length.
		/// </summary>
		internal static char[][] UpperTables;

		internal static char[][] LowerTables;

		internal static char[][] DigitTables;

		internal static char[][] SignTables;

		internal static char[][] AccentTables;

		internal static char[][] LigatureTables;

		internal static char[][] SymbolTables;

		internal static char[][] ControlTables;

		internal static char[][] ExtraTables;

		internal static char[][] SpareTables;

		/// <summary>
		/// Instances carry no state, because every field is static and shared by all callers.
		/// </summary>
		public CharacterTables()
		{
		}
	}
}
