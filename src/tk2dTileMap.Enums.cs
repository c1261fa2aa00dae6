using System;

/// <summary>
/// Tile flags are used to define whether a tile is flipped horizontally or vertically,
/// and its rotation
/// </summary>
[Flags] public enum tk2dTileFlags {
	/// <summary>
	/// Flags sit in bits 24 to 26, leaving the low bits free for the tile index.
	/// </summary>
	None	= 0,
	FlipX	= 1 << 24,
	FlipY	= 1 << 25,
	Rot90	= 1 << 26,
}
