namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// The CJK fonts a viewer supplies (Asian font packs). The value is the row of the font in
	/// the Cjkfonts tables.
	/// </summary>
	public enum CJKFontFace
	{
		HeiseiKakuGoW5 = 0,
		HeiseiMinchoW3 = 1,
		HanyangSystemsGothicMedium = 2,
		HanyangSystemsShinMyeongJoMedium = 3,
		MonotypeHeiMedium = 4,
		MonotypeSungLight = 5,
		SinoTypeSongLight = 6,
		KozMinProVIRegular = 7
	}
}
