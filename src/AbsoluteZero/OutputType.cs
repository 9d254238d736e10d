/*
 * Picks one of three output modes, one of which means no output.
 */
namespace AbsoluteZero
{
	public enum OutputType
	{
		Standard,
		Universal,
		None
	}
}
