/*
 * Holds a chess board as 64 piece codes plus side to move, castling rights, en-passant square and
 * move counters, read from and written as FEN. The static constructor fills per-square target
 * tables and castle masks that GenerateMoves, IsAttacked and Make consult. GenerateMoves yields
 * pseudo-legal moves, and LegalMoves filters them by making each one, testing the mover's king
 * with InCheck and unmaking it. Make pushes an Undo record onto a growable stack and Unmake pops
 * it, so each Make must be undone by one Unmake in reverse order. The kings array tracks each
 * king's square, or -1 when that king is absent.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AbsoluteZero
{
	/// <summary>
	/// A chess position. Square index is row * 8 + file, with row 0 on rank 8 (a8 = 0, h1 = 63).
	/// Squares hold Piece codes.
	/// </summary>
	public sealed class Position
	{
		public const string StartFen = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";

		/// <summary>
		/// Castling right bits.
		/// </summary>
		public const int WhiteKingside = 1;
		public const int WhiteQueenside = 2;
		public const int BlackKingside = 4;
		public const int BlackQueenside = 8;

		/// <summary>
		/// A character's index here is its piece code, as GetFen and Diagram use Letters[piece];
		/// the two leading dots fill codes 0 and 1, so parsing accepts only indexes of 2 or more.
		/// </summary>
		const string Letters = "..PpNnBbRrQqKk";

		/// <summary>
		/// Destination tables indexed by origin square, holding only on-board squares; PawnCaptures
		/// is indexed first by colour.
		/// </summary>
		static readonly int[][] KnightSteps = new int[64][];
		static readonly int[][] KingSteps = new int[64][];
		static readonly int[][][] PawnCaptures = new int[2][][];
		/// <summary>
		/// Rays[square][direction]; directions 0 to 3 are straight, 4 to 7 diagonal.
		/// </summary>
		static readonly int[][][] Rays = new int[64][][];
		/// <summary>
		/// ANDed into CastleRights for both ends of every move; 15 keeps all rights, and king or
		/// rook home squares clear theirs, so a move to or from h1 (63) drops WhiteKingside, which
		/// also covers a rook captured on its corner.
		/// </summary>
		static readonly int[] CastleMask = new int[64];

		public readonly int[] Square = new int[64];
		public int SideToMove;
		public int CastleRights;
		public int EnPassantSquare = -1;
		public int HalfMoves;
		public int FullMoves = 1;

		/// <summary>
		/// Kept current by the constructor, Make and Unmake, so InCheck needs no board scan.
		/// </summary>
		readonly int[] kings = { -1, -1 };

		struct Undo
		{
			/// <summary>
			/// Holds what Make changes that cannot be recomputed; RookFrom is -1 when no rook moved
			/// with the king.
			/// </summary>
			public int Move, Moved, Captured, CaptureSquare, RookFrom, RookTo;
			public int CastleRights, EnPassantSquare, HalfMoves, FullMoves, WhiteKing, BlackKing;
		}

		/// <summary>
		/// Starts at 32 records and doubles inside Make when full.
		/// </summary>
		Undo[] history = new Undo[32];
		int historyCount;

		static Position()
		{
			int[] knightFiles = { 1, 2, 2, 1, -1, -2, -2, -1 };
			int[] knightRows = { 2, 1, -1, -2, -2, -1, 1, 2 };
			// Directions 0 to 3 are straight and 4 to 7 diagonal, which GenerateMoves and
			// IsAttacked rely on; the same eight offsets give king steps.
			int[] files = { 1, -1, 0, 0, 1, 1, -1, -1 };
			int[] rows = { 0, 0, 1, -1, 1, -1, 1, -1 };
			PawnCaptures[0] = new int[64][];
			PawnCaptures[1] = new int[64][];
			for (int s = 0; s < 64; s++)
			{
				int file = s % 8;
				int row = s / 8;
				KnightSteps[s] = Steps(file, row, knightFiles, knightRows);
				KingSteps[s] = Steps(file, row, files, rows);
				// Row 0 is rank 8, so white pawns capture toward row - 1 and black pawns toward
				// row + 1.
				PawnCaptures[Piece.White][s] = Steps(file, row, new int[] { -1, 1 }, new int[] { -1, -1 });
				PawnCaptures[Piece.Black][s] = Steps(file, row, new int[] { -1, 1 }, new int[] { 1, 1 });
				Rays[s] = new int[8][];
				for (int d = 0; d < 8; d++)
				{
					List<int> ray = new List<int>();
					// Squares are listed outward from s, nearest first, so callers can stop at the
					// first occupied square.
					for (int f = file + files[d], r = row + rows[d]; f >= 0 && f < 8 && r >= 0 && r < 8; f += files[d], r += rows[d])
						ray.Add(r * 8 + f);
					Rays[s][d] = ray.ToArray();
				}
				CastleMask[s] = 15;
			}
			// Home squares: e1 is 60, h1 63, a1 56, e8 4, h8 7, a8 0.
			CastleMask[60] = ~(WhiteKingside | WhiteQueenside);
			CastleMask[63] = ~WhiteKingside;
			CastleMask[56] = ~WhiteQueenside;
			CastleMask[4] = ~(BlackKingside | BlackQueenside);
			CastleMask[7] = ~BlackKingside;
			CastleMask[0] = ~BlackQueenside;
		}

		/// <summary>
		/// Keeps the offsets that stay on the board; a knight on a8 (file 0, row 0) keeps only (1,
		/// 2) and (2, 1), giving squares 17 and 10.
		/// </summary>
		static int[] Steps(int file, int row, int[] files, int[] rows)
		{
			List<int> squares = new List<int>();
			for (int i = 0; i < files.Length; i++)
			{
				int f = file + files[i];
				int r = row + rows[i];
				if (f >= 0 && f < 8 && r >= 0 && r < 8)
					squares.Add(r * 8 + f);
			}
			return squares.ToArray();
		}

		/// <summary>
		/// Reads a FEN; missing trailing fields take their usual defaults.
		/// </summary>
		public Position(string fen)
		{
			string[] fields = fen.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			int square = 0;
			foreach (char c in fields.Length > 0 ? fields[0] : "")
			{
				// A digit skips that many squares; unknown characters are ignored, and pieces past
				// square 63 are dropped.
				if (c >= '1' && c <= '8')
					square += c - '0';
				else if (c != '/' && Letters.IndexOf(c) >= 2 && square < 64)
					Square[square++] = Letters.IndexOf(c);
			}
			// If a colour has several kings, the one on the highest square is recorded.
			for (int s = 0; s < 64; s++)
				if ((Square[s] & Piece.Type) == Piece.King)
					kings[Square[s] & Piece.Colour] = s;
			// Any value other than "b", or a missing field, gives White.
			SideToMove = fields.Length > 1 && fields[1] == "b" ? Piece.Black : Piece.White;
			if (fields.Length > 2)
			{
				foreach (char c in fields[2])
					CastleRights |= c == 'K' ? WhiteKingside : c == 'Q' ? WhiteQueenside : c == 'k' ? BlackKingside : c == 'q' ? BlackQueenside : 0;
			}
			if (fields.Length > 3)
				EnPassantSquare = Move.ParseSquare(fields[3], 0);
			if (fields.Length > 4)
				int.TryParse(fields[4], out HalfMoves);
			if (fields.Length > 5 && !int.TryParse(fields[5], out FullMoves))
				FullMoves = 1;
		}

		/// <summary>
		/// Writes the position as a six-field FEN.
		/// </summary>
		public string GetFen()
		{
			StringBuilder sb = new StringBuilder();
			for (int row = 0; row < 8; row++)
			{
				int empty = 0;
				for (int file = 0; file < 8; file++)
				{
					int piece = Square[row * 8 + file];
					if (piece == Piece.Empty)
					{
						empty++;
						continue;
					}
					// Runs of empty squares are flushed as one digit before each piece and again
					// at the end of the row.
					if (empty > 0)
						sb.Append(empty);
					empty = 0;
					sb.Append(Letters[piece]);
				}
				if (empty > 0)
					sb.Append(empty);
				if (row < 7)
					sb.Append('/');
			}
			sb.Append(SideToMove == Piece.White ? " w " : " b ");
			// Rights are written in KQkq order, or '-' when none remain.
			if (CastleRights == 0)
				sb.Append('-');
			if ((CastleRights & WhiteKingside) != 0)
				sb.Append('K');
			if ((CastleRights & WhiteQueenside) != 0)
				sb.Append('Q');
			if ((CastleRights & BlackKingside) != 0)
				sb.Append('k');
			if ((CastleRights & BlackQueenside) != 0)
				sb.Append('q');
			sb.Append(' ').Append(EnPassantSquare < 0 ? "-" : Move.SquareName(EnPassantSquare));
			sb.Append(' ').Append(HalfMoves).Append(' ').Append(FullMoves);
			return sb.ToString();
		}

		/// <summary>
		/// The board as text, rank 8 at the top.
		/// </summary>
		public string Diagram()
		{
			StringBuilder sb = new StringBuilder();
			for (int row = 0; row < 8; row++)
			{
				sb.Append(8 - row).Append(' ');
				for (int file = 0; file < 8; file++)
				{
					int piece = Square[row * 8 + file];
					sb.Append(' ').Append(piece == Piece.Empty ? '.' : Letters[piece]);
				}
				sb.Append('\n');
			}
			sb.Append("   a b c d e f g h\n");
			sb.Append(GetFen());
			return sb.ToString();
		}

		/// <summary>
		/// Whether the king of the given colour is on the board.
		/// </summary>
		public bool HasKing(int colour)
		{
			return kings[colour] >= 0;
		}

		public bool InCheck()
		{
			return InCheck(SideToMove);
		}

		/// <summary>
		/// False when that side has no king.
		/// </summary>
		public bool InCheck(int colour)
		{
			return kings[colour] >= 0 && IsAttacked(kings[colour], colour ^ 1);
		}

		public bool IsAttacked(int square, int byColour)
		{
			// A pawn of byColour attacks square exactly from the squares a pawn of the other
			// colour on square would capture toward, so that colour's table is looked up.
			foreach (int s in PawnCaptures[byColour ^ 1][square])
				if (Square[s] == (Piece.Pawn | byColour))
					return true;
			foreach (int s in KnightSteps[square])
				if (Square[s] == (Piece.Knight | byColour))
					return true;
			foreach (int s in KingSteps[square])
				if (Square[s] == (Piece.King | byColour))
					return true;
			for (int d = 0; d < 8; d++)
			{
				// Straight rays can hold an attacking rook or queen, diagonal rays a bishop or
				// queen; the first occupied square on a ray ends it either way.
				int slider = d < 4 ? Piece.Rook : Piece.Bishop;
				foreach (int s in Rays[square][d])
				{
					int piece = Square[s];
					if (piece == Piece.Empty)
						continue;
					int type = piece & Piece.Type;
					if ((piece & Piece.Colour) == byColour && (type == slider || type == Piece.Queen))
						return true;
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// No pawns, rooks or queens, and at most one minor piece or only bishops on one square
		/// colour.
		/// </summary>
		public bool InsufficientMaterial()
		{
			int minors = 0;
			int bishopColours = 0;
			bool knights = false;
			for (int s = 0; s < 64; s++)
			{
				int type = Square[s] & Piece.Type;
				if (type == Piece.Empty || type == Piece.King)
					continue;
				if (type != Piece.Knight && type != Piece.Bishop)
					return false;
				minors++;
				if (type == Piece.Knight)
					knights = true;
				else
					bishopColours |= 1 << ((s / 8 + s % 8) & 1);
			}
			// Two bishops on same-coloured squares set one bit and count as insufficient; a knight
			// with any other minor piece does not.
			return minors <= 1 || (!knights && bishopColours != 3);
		}

		/// <summary>
		/// Moves of the side to move that do not leave its own king attacked.
		/// </summary>
		public List<int> LegalMoves()
		{
			List<int> moves = new List<int>();
			GenerateMoves(moves);
			int us = SideToMove;
			int count = 0;
			// Iterates a copy because the loop overwrites moves in place, packing the legal ones
			// to the front in their original order.
			foreach (int move in moves.ToArray())
			{
				Make(move);
				if (!InCheck(us))
					moves[count++] = move;
				Unmake();
			}
			moves.RemoveRange(count, moves.Count - count);
			return moves;
		}

		/// <summary>
		/// Adds the pseudo-legal moves of the side to move.
		/// </summary>
		public void GenerateMoves(List<int> moves)
		{
			int us = SideToMove;
			for (int s = 0; s < 64; s++)
			{
				int piece = Square[s];
				if (piece == Piece.Empty || (piece & Piece.Colour) != us)
					continue;
				int type = piece & Piece.Type;
				if (type == Piece.Pawn)
					AddPawnMoves(moves, s);
				else if (type == Piece.Knight)
					AddSteps(moves, s, KnightSteps[s]);
				else if (type == Piece.King)
				{
					AddSteps(moves, s, KingSteps[s]);
					AddCastles(moves, s);
				}
				else
				{
					// Bishops scan directions 4 to 7, rooks 0 to 3, and queens all eight.
					int first = type == Piece.Bishop ? 4 : 0;
					int last = type == Piece.Rook ? 4 : 8;
					for (int d = first; d < last; d++)
					{
						foreach (int to in Rays[s][d])
						{
							int target = Square[to];
							// Empty and enemy squares are added; any occupied square ends the ray.
							if (target == Piece.Empty || (target & Piece.Colour) != us)
								moves.Add(Move.Create(s, to));
							if (target != Piece.Empty)
								break;
						}
					}
				}
			}
		}

		void AddSteps(List<int> moves, int from, int[] targets)
		{
			foreach (int to in targets)
				if (Square[to] == Piece.Empty || (Square[to] & Piece.Colour) != SideToMove)
					moves.Add(Move.Create(from, to));
		}

		void AddPawnMoves(List<int> moves, int from)
		{
			int us = SideToMove;
			// White moves toward row 0, hence -8.
			int step = us == Piece.White ? -8 : 8;
			int to = from + step;
			// Guards a pawn already standing on the last row.
			if (to < 0 || to > 63)
				return;
			if (Square[to] == Piece.Empty)
			{
				AddPawnMove(moves, from, to);
				int startRow = us == Piece.White ? 6 : 1;
				// The double push needs the starting row and both squares empty; from row 6 or 1,
				// to + step stays on the board.
				if (from / 8 == startRow && Square[to + step] == Piece.Empty)
					moves.Add(Move.Create(from, to + step));
			}
			foreach (int target in PawnCaptures[us][from])
			{
				int piece = Square[target];
				if (piece != Piece.Empty && (piece & Piece.Colour) != us)
					AddPawnMove(moves, from, target);
				else if (piece == Piece.Empty && target == EnPassantSquare && Square[from / 8 * 8 + target % 8] == (Piece.Pawn | (us ^ 1)))
					moves.Add(Move.Create(from, target));
			}
		}

		static void AddPawnMove(List<int> moves, int from, int to)
		{
			// Reaching row 0 or row 7 yields four moves, one per promotion type.
			if (to / 8 == 0 || to / 8 == 7)
			{
				moves.Add(Move.Create(from, to, Piece.Knight));
				moves.Add(Move.Create(from, to, Piece.Bishop));
				moves.Add(Move.Create(from, to, Piece.Rook));
				moves.Add(Move.Create(from, to, Piece.Queen));
			}
			else
				moves.Add(Move.Create(from, to));
		}

		void AddCastles(List<int> moves, int from)
		{
			int us = SideToMove;
			// White rights sit in bits 0 and 1 and black in bits 2 and 3, so after shifting, bit 1
			// means kingside and bit 2 queenside for either colour.
			int rights = us == Piece.White ? CastleRights & 3 : (CastleRights >> 2) & 3;
			// Castling needs the king on e1 or e8 and not in check.
			if (rights == 0 || from != (us == Piece.White ? 60 : 4) || IsAttacked(from, us ^ 1))
				return;
			int rook = Piece.Rook | us;
			// The square the king passes must be empty and unattacked; the landing square is left
			// to the check test run after Make.
			if ((rights & 1) != 0 && Square[from + 1] == Piece.Empty && Square[from + 2] == Piece.Empty
				&& Square[from + 3] == rook && !IsAttacked(from + 1, us ^ 1))
				moves.Add(Move.Create(from, from + 2));
			if ((rights & 2) != 0 && Square[from - 1] == Piece.Empty && Square[from - 2] == Piece.Empty
				&& Square[from - 3] == Piece.Empty && Square[from - 4] == rook && !IsAttacked(from - 1, us ^ 1))
				moves.Add(Move.Create(from, from - 2));
		}

		/// <summary>
		/// Makes any from-to move without checking legality. A king moving two files from e1 or e8
		/// castles, a pawn moving diagonally to the en-passant square captures en passant.
		/// </summary>
		public void Make(int move)
		{
			int from = Move.From(move);
			int to = Move.To(move);
			int piece = Square[from];
			int type = piece & Piece.Type;
			int colour = piece & Piece.Colour;
			if (historyCount == history.Length)
				Array.Resize(ref history, history.Length * 2);
			Undo u = new Undo();
			u.Move = move;
			u.Moved = piece;
			// Assumes an ordinary capture on the target; the en-passant branch below replaces both
			// fields.
			u.Captured = Square[to];
			u.CaptureSquare = to;
			u.RookFrom = -1;
			u.CastleRights = CastleRights;
			u.EnPassantSquare = EnPassantSquare;
			u.HalfMoves = HalfMoves;
			u.FullMoves = FullMoves;
			u.WhiteKing = kings[Piece.White];
			u.BlackKing = kings[Piece.Black];

			if (type == Piece.Pawn && to == EnPassantSquare && u.Captured == Piece.Empty && from % 8 != to % 8)
			{
				// The captured pawn stands on the mover's row at the target's file: e5 (28) to d6
				// (19) gives 24 + 3 = 27, which is d5.
				int square = from / 8 * 8 + to % 8;
				if (Square[square] == (Piece.Pawn | (colour ^ 1)))
				{
					u.CaptureSquare = square;
					u.Captured = Square[square];
					Square[square] = Piece.Empty;
				}
			}
			else if (type == Piece.King && (from == 60 || from == 4) && Math.Abs(to - from) == 2)
			{
				// e1 (60) to g1 (62) moves the rook 63 to 61; e1 to c1 (58) moves it 56 to 59.
				int rookFrom = to > from ? from + 3 : from - 4;
				int rookTo = (from + to) / 2;
				// If the rook is missing or the path is blocked, only the king moves and RookFrom
				// stays -1.
				if (Square[rookFrom] == (Piece.Rook | colour) && Square[rookTo] == Piece.Empty)
				{
					Square[rookTo] = Square[rookFrom];
					Square[rookFrom] = Piece.Empty;
					u.RookFrom = rookFrom;
					u.RookTo = rookTo;
				}
			}
			if ((u.Captured & Piece.Type) == Piece.King)
				kings[u.Captured & Piece.Colour] = -1;
			if (type == Piece.King)
				kings[colour] = to;

			int promotion = Move.Promotion(move);
			// A promotion puts the new type in the mover's colour; a move from an empty square
			// leaves both squares empty.
			Square[to] = promotion != 0 && piece != Piece.Empty ? promotion | colour : piece;
			Square[from] = Piece.Empty;

			// Both ends are masked, so leaving a home square and capturing onto one each clear
			// rights.
			CastleRights &= CastleMask[from] & CastleMask[to];
			// After a double push, the square passed over becomes capturable: e2 (52) to e4 (36)
			// sets 44, which is e3.
			EnPassantSquare = type == Piece.Pawn && Math.Abs(to - from) == 16 ? (from + to) / 2 : -1;
			// Pawn moves and captures reset the counter; the search treats 100 as a draw.
			HalfMoves = type == Piece.Pawn || u.Captured != Piece.Empty ? 0 : HalfMoves + 1;
			if (SideToMove == Piece.Black)
				FullMoves++;
			SideToMove ^= 1;
			history[historyCount++] = u;
		}

		/// <summary>
		/// Takes back the last move made.
		/// </summary>
		public void Unmake()
		{
			// Clearing to before restoring the capture matters: for en passant CaptureSquare
			// differs from to, which must end up empty.
			Undo u = history[--historyCount];
			int from = Move.From(u.Move);
			int to = Move.To(u.Move);
			Square[to] = Piece.Empty;
			Square[from] = u.Moved;
			Square[u.CaptureSquare] = u.Captured;
			if (u.RookFrom >= 0)
			{
				Square[u.RookFrom] = Square[u.RookTo];
				Square[u.RookTo] = Piece.Empty;
			}
			CastleRights = u.CastleRights;
			EnPassantSquare = u.EnPassantSquare;
			HalfMoves = u.HalfMoves;
			FullMoves = u.FullMoves;
			// King squares come from the snapshot, which also restores a king that a capture had
			// marked absent.
			kings[Piece.White] = u.WhiteKing;
			kings[Piece.Black] = u.BlackKing;
			SideToMove ^= 1;
		}
	}
}
