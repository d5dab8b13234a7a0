using UnityEngine;

public static class UtilitiesColor
{
	/// <summary>
	/// The colour as six hex digits "RRGGBB" for a rich-text colour tag; each channel is clamped to 0..1.
	/// </summary>
	public static string ColorToRGBHex( Color inColor )
	{
		return ToByte( inColor.r ).ToString( "X2" ) + ToByte( inColor.g ).ToString( "X2" ) + ToByte( inColor.b ).ToString( "X2" );
	}

	private static int ToByte( float inChannel )
	{
		return Mathf.RoundToInt( Mathf.Clamp01( inChannel ) * 255f );
	}
}
