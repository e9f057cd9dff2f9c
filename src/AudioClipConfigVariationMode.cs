/// <summary>
/// How an AudioEvent picks its clip: in order (wrapping) or at random.
/// </summary>
public enum AudioClipConfigVariationMode {
	Sequence,
	Random,
}
