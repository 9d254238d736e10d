namespace AbsoluteZero
{
	/// <summary>
	/// A move is an int: bits 0 to 5 hold the from-square, bits 6 to 11 the to-square and bits 12
	/// to 15 the promotion type (a Piece type without colour, or 0). Castling, en passant and
	/// double pawn pushes are recognised from the board when the move is made. 0 means no move.
	/// </summary>
	public static class Move
	{
		public static int Create(int from, int to, int promotion = 0)
		{
			return from | (to << 6) | (promotion << 12);
		}

		public static int From(int move)
		{
			return move & 63;
		}

		public static int To(int move)
		{
			return (move >> 6) & 63;
		}

		public static int Promotion(int move)
		{
			return (move >> 12) & Piece.Type;
		}

		/// <summary>
		/// Square 0 is a8 and square 63 is h1.
		/// </summary>
		public static string SquareName(int square)
		{
			return ((char)('a' + square % 8)).ToString() + (8 - square / 8);
		}

		/// <summary>
		/// Returns -1 for text that is not a square such as "e4".
		/// </summary>
		public static int ParseSquare(string text, int index)
		{
			if (text == null || text.Length < index + 2)
				return -1;
			int file = text[index] - 'a';
			int rank = text[index + 1] - '1';
			if (file < 0 || file > 7 || rank < 0 || rank > 7)
				return -1;
			return (7 - rank) * 8 + file;
		}

		/// <summary>
		/// Coordinate notation, e.g. "e2e4" or "e7e8q".
		/// </summary>
		public static string ToUci(int move)
		{
			string text = SquareName(From(move)) + SquareName(To(move));
			switch (Promotion(move))
			{
				case Piece.Knight:
					return text + "n";
				case Piece.Bishop:
					return text + "b";
				case Piece.Rook:
					return text + "r";
				case Piece.Queen:
					return text + "q";
			}
			return text;
		}

		/// <summary>
		/// Reads coordinate notation without checking legality; returns 0 if the text is not a move.
		/// </summary>
		public static int FromUci(string text)
		{
			int from = ParseSquare(text, 0);
			int to = ParseSquare(text, 2);
			if (from < 0 || to < 0 || from == to)
				return 0;
			int promotion = 0;
			if (text.Length > 4)
			{
				switch (char.ToLowerInvariant(text[4]))
				{
					case 'n':
						promotion = Piece.Knight;
						break;
					case 'b':
						promotion = Piece.Bishop;
						break;
					case 'r':
						promotion = Piece.Rook;
						break;
					case 'q':
						promotion = Piece.Queen;
						break;
				}
			}
			return Create(from, to, promotion);
		}
	}
}
