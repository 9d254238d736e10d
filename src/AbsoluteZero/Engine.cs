using System;
using System.Collections.Generic;

namespace AbsoluteZero
{
	/// <summary>
	/// Alpha-beta search on material with a small centralisation bonus, iterative deepening and a
	/// capture search at the leaves.
	/// </summary>
	sealed class Engine : IEngine
	{
		const int Mate = 100000;
		const int Infinity = 1000000;
		const int MaxPly = 64;

		/// <summary>
		/// Indexed by piece code; colour does not change the value.
		/// </summary>
		static readonly int[] Values = { 0, 0, 100, 100, 300, 300, 320, 320, 500, 500, 900, 900, 0, 0 };

		/// <summary>
		/// Depth of the next search in plies.
		/// </summary>
		public int Depth = 3;

		Position position;
		volatile bool stopped;
		int score;
		readonly int[][] pv = new int[MaxPly][];
		readonly int[] pvLength = new int[MaxPly];
		List<int> previous = new List<int>();

		public Engine()
		{
			for (int i = 0; i < MaxPly; i++)
				pv[i] = new int[MaxPly];
			Reset();
		}

		public string Name
		{
			get { return "Material search"; }
		}

		/// <summary>
		/// True when the last search found the engine worse off.
		/// </summary>
		public bool AcceptsDraw
		{
			get { return score < 0; }
		}

		public List<int> PrincipalVariation { get; private set; }

		public long Nodes { get; private set; }

		/// <summary>
		/// Kept for the interface; the search uses no hash table.
		/// </summary>
		public int HashAllocation { get; set; }

		/// <summary>
		/// Returns the best move found to Depth plies, or 0 if there is no legal move.
		/// </summary>
		public int GetMove(Position start)
		{
			position = new Position(start.GetFen());
			stopped = false;
			Nodes = 0;
			previous = new List<int>();
			List<int> legal = position.LegalMoves();
			if (legal.Count == 0)
			{
				PrincipalVariation = new List<int>();
				return 0;
			}
			int best = legal[0];
			for (int depth = 1; depth <= Math.Max(1, Depth); depth++)
			{
				int value = Search(depth, 0, -Infinity, Infinity);
				if (stopped)
					break;
				score = value;
				best = pv[0][0];
				previous = new List<int>();
				for (int i = 0; i < pvLength[0]; i++)
					previous.Add(pv[0][i]);
				PrincipalVariation = previous;
			}
			return best;
		}

		public void Stop()
		{
			stopped = true;
		}

		public void Reset()
		{
			PrincipalVariation = new List<int>();
			previous = new List<int>();
			Nodes = 0;
			score = 0;
		}

		int Search(int depth, int ply, int alpha, int beta)
		{
			if (depth <= 0 || ply >= MaxPly - 1)
				return Quiescence(ply, alpha, beta);
			pvLength[ply] = ply;
			Nodes++;
			if (ply > 0 && position.HalfMoves >= 100)
				return 0;
			int us = position.SideToMove;
			int legal = 0;
			foreach (int move in Ordered(ply, false))
			{
				position.Make(move);
				if (position.InCheck(us))
				{
					position.Unmake();
					continue;
				}
				legal++;
				int value = -Search(depth - 1, ply + 1, -beta, -alpha);
				position.Unmake();
				if (stopped)
					return 0;
				if (value > alpha)
				{
					alpha = value;
					UpdatePv(ply, move);
					if (alpha >= beta)
						break;
				}
			}
			if (legal == 0)
				return position.InCheck(us) ? -Mate + ply : 0;
			return alpha;
		}

		int Quiescence(int ply, int alpha, int beta)
		{
			pvLength[ply] = ply;
			Nodes++;
			int standing = Evaluate();
			if (standing >= beta)
				return beta;
			if (standing > alpha)
				alpha = standing;
			if (ply >= MaxPly - 1)
				return alpha;
			int us = position.SideToMove;
			foreach (int move in Ordered(ply, true))
			{
				position.Make(move);
				if (position.InCheck(us))
				{
					position.Unmake();
					continue;
				}
				int value = -Quiescence(ply + 1, -beta, -alpha);
				position.Unmake();
				if (stopped)
					return 0;
				if (value > alpha)
				{
					alpha = value;
					UpdatePv(ply, move);
					if (alpha >= beta)
						break;
				}
			}
			return alpha;
		}

		void UpdatePv(int ply, int move)
		{
			pv[ply][ply] = move;
			for (int i = ply + 1; i < pvLength[ply + 1]; i++)
				pv[ply][i] = pv[ply + 1][i];
			pvLength[ply] = Math.Max(ply + 1, pvLength[ply + 1]);
		}

		/// <summary>
		/// Pseudo-legal moves, best guesses first: the last principal variation, then captures of
		/// big pieces by small ones, then promotions.
		/// </summary>
		int[] Ordered(int ply, bool capturesOnly)
		{
			List<int> list = new List<int>();
			position.GenerateMoves(list);
			List<int> moves = new List<int>();
			List<int> keys = new List<int>();
			foreach (int move in list)
			{
				int victim = position.Square[Move.To(move)];
				int promotion = Move.Promotion(move);
				if (capturesOnly && victim == Piece.Empty && promotion == 0)
					continue;
				int key = 0;
				if (victim != Piece.Empty)
					key += 10 * Values[victim] - Values[position.Square[Move.From(move)]] / 10 + 1000;
				key += Values[promotion];
				if (ply < previous.Count && previous[ply] == move)
					key += 100000;
				moves.Add(move);
				keys.Add(-key);
			}
			int[] sorted = moves.ToArray();
			Array.Sort(keys.ToArray(), sorted);
			return sorted;
		}

		/// <summary>
		/// Material plus a little for central minor pieces and advanced pawns, from the side to
		/// move's view.
		/// </summary>
		int Evaluate()
		{
			int total = 0;
			for (int s = 0; s < 64; s++)
			{
				int piece = position.Square[s];
				if (piece == Piece.Empty)
					continue;
				int type = piece & Piece.Type;
				int file = s % 8;
				int row = s / 8;
				int centre = Math.Min(file, 7 - file) + Math.Min(row, 7 - row);
				int value = Values[piece];
				if (type == Piece.Knight || type == Piece.Bishop)
					value += 4 * centre;
				else if (type == Piece.Pawn)
					value += 5 * ((piece & Piece.Colour) == Piece.White ? 6 - row : row - 1) + (file > 1 && file < 6 ? 3 : 0);
				total += (piece & Piece.Colour) == position.SideToMove ? value : -value;
			}
			return total;
		}
	}
}
