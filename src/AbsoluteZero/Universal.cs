using System;
using System.Collections.Generic;

namespace AbsoluteZero
{
	/// <summary>
	/// Text commands from the game, in the style of the universal chess interface. Every answer is
	/// given before Run returns; text goes to the Unity log, results go to PlayChess.
	/// </summary>
	public static class Universal
	{
		static Position position;
		static Engine engine;

		static Position Current
		{
			get
			{
				if (position == null)
					position = new Position(Position.StartFen);
				return position;
			}
		}

		static Engine Player
		{
			get
			{
				if (engine == null)
					engine = new Engine();
				return engine;
			}
		}

		/// <summary>
		/// Creates the engine and sets the start position. Run also works without it.
		/// </summary>
		public static void Init()
		{
			engine = new Engine();
			position = new Position(Position.StartFen);
		}

		/// <summary>
		/// The current position as FEN; the board is the first space-separated field.
		/// </summary>
		public static string GetPosition()
		{
			return Current.GetFen();
		}

		/// <summary>
		/// Runs one command: uci, isready, ucinewgame, position, legalmoves, gamestate, draw, go,
		/// stop.
		/// </summary>
		public static void Run(string command)
		{
			if (command == null)
				return;
			string[] terms = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (terms.Length == 0)
				return;
			switch (terms[0])
			{
				case "uci":
					UnityEngine.Debug.Log("id name " + Player.Name);
					UnityEngine.Debug.Log("id author the chess game team");
					UnityEngine.Debug.Log("uciok");
					break;
				case "isready":
					UnityEngine.Debug.Log("readyok");
					break;
				case "ucinewgame":
					Player.Reset();
					break;
				case "position":
					SetPosition(terms);
					break;
				case "legalmoves":
					List<string> moves = new List<string>();
					foreach (int move in Current.LegalMoves())
						moves.Add(Move.ToUci(move));
					PlayChess.GotLegalMoves(moves);
					break;
				case "gamestate":
					string state;
					string message;
					GameState(Current, out state, out message);
					PlayChess.GotGameState(state, message);
					break;
				case "draw":
					UnityEngine.Debug.Log(Current.Diagram());
					break;
				case "go":
					Go(terms);
					break;
				case "stop":
					Player.Stop();
					break;
				case "quit":
					break;
				default:
					UnityEngine.Debug.Log("Unknown command: " + command);
					break;
			}
		}

		/// <summary>
		/// "position startpos|fen FEN [moves m1 m2 ...]". Moves are made even when illegal.
		/// </summary>
		static void SetPosition(string[] terms)
		{
			int i = 2;
			string fen;
			if (terms.Length > 1 && terms[1] == "startpos")
				fen = Position.StartFen;
			else if (terms.Length > 1 && terms[1] == "fen")
			{
				while (i < terms.Length && terms[i] != "moves")
					i++;
				fen = string.Join(" ", terms, 2, i - 2);
			}
			else
				return;
			Position p = new Position(fen);
			if (i < terms.Length && terms[i] == "moves")
			{
				for (i++; i < terms.Length; i++)
				{
					int move = Move.FromUci(terms[i]);
					if (move != 0)
						p.Make(move);
				}
			}
			position = p;
		}

		/// <summary>
		/// State is "", "WhiteWon", "BlackWon" or "Draw"; message gives the reason.
		/// </summary>
		static void GameState(Position p, out string state, out string message)
		{
			state = "";
			message = "";
			bool white = p.HasKing(Piece.White);
			bool black = p.HasKing(Piece.Black);
			if (!white || !black)
			{
				state = white ? "WhiteWon" : black ? "BlackWon" : "Draw";
				message = white || black ? "King captured" : "No kings";
			}
			else if (p.LegalMoves().Count == 0)
			{
				bool mate = p.InCheck();
				state = !mate ? "Draw" : p.SideToMove == Piece.White ? "BlackWon" : "WhiteWon";
				message = mate ? "Checkmate" : "Stalemate";
			}
			else if (p.InsufficientMaterial())
			{
				state = "Draw";
				message = "Insufficient material";
			}
			else if (p.HalfMoves >= 100)
			{
				state = "Draw";
				message = "Fifty-move rule";
			}
		}

		/// <summary>
		/// "go [depth N]": searches the current position and passes the move to PlayChess.
		/// </summary>
		static void Go(string[] terms)
		{
			int depth = 3;
			for (int i = 1; i + 1 < terms.Length; i++)
				if (terms[i] == "depth" && int.TryParse(terms[i + 1], out depth))
					break;
			Player.Depth = Math.Max(1, depth);
			int move = Player.GetMove(Current);
			if (move == 0)
			{
				UnityEngine.Debug.Log("bestmove (none)");
				return;
			}
			string text = Move.ToUci(move);
			UnityEngine.Debug.Log("bestmove " + text);
			PlayChess.ComputerMoved(text);
		}
	}
}
