/// <summary>
/// Names the game's sounds, from button presses and tile moves to music.
/// </summary>
public enum SoundFxType
{
	ButtonPress,
	TileMove,
	Shuffle,
	Success,
	Bgm,
	Applause,
	Go,
	Ready,
}
