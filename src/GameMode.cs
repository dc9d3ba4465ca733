/// <summary>
/// Two named values, Standard and Speed, for choosing between game modes.
/// </summary>
public enum GameMode {
	Standard,
	Speed
}
