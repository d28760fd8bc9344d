using System;

namespace DORLAVIO.Forms
{
	/// <summary>Where a button's glyph sits against its text; the values are TextImageRelation's.</summary>
	[Flags]
	public enum TextGlyphRelation
	{
		CENTER = 0,
		GlyphAboveText = 1,
		TEXT_BEFORE_GLYPH = 8
	}
}
