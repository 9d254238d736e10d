/*
 * Declares the calls every player answers to, plus the search figures an engine exposes.
 */
using System.Collections.Generic;

namespace AbsoluteZero
{
	interface IPlayer
	{
		string Name { get; }

		bool AcceptsDraw { get; }

		int GetMove(Position position);

		void Stop();

		void Reset();
	}

	interface IEngine : IPlayer
	{
		List<int> PrincipalVariation { get; }

		long Nodes { get; }

		int HashAllocation { get; set; }
	}
}
