/// <summary>
/// The kind of an ad video zone.
/// </summary>
public enum ADCVideoZoneType {
	None,
	Interstitial,
	V4VC
}
