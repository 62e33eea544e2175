/// <summary>
/// Flags at bits 24, 25 and 26, so members combine with OR.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 16777216,
	FlipY = 33554432,
	Rot90 = 67108864,
}
