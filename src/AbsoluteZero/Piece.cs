/*
 * Packs a piece into an int, with bit 0 as the colour and bits 1 to 3 as the type. So King + Black
 * = 13, Min = 2, Max = 13, and 13 & Type gives back 12.
 */
namespace AbsoluteZero
{
	static class Piece
	{
		public const int Type = (1 << 1) | (1 << 2) | (1 << 3);
		public const int Colour = 1;

		public const int White = 0;
		public const int Black = Colour;

		public const int Min = 1 << 1;
		public const int Max = Piece.King + Black;

		public const int Empty = 0;
		public const int Pawn = 1 << 1;
		public const int Knight = 1 << 2;
		public const int Bishop = 1 << 1 | 1 << 2;
		public const int Rook = 1 << 3;
		public const int Queen = 1 << 1 | 1 << 3;
		public const int King = 1 << 2 | 1 << 3;
	}
}
