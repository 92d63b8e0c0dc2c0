/// <summary>
/// The sound categories; each has its own volume and mute setting.
/// </summary>
public enum SoundCategory
{
	SFX,
	Music,
	Visual,
	BingoCaller
}
