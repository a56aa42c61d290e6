namespace Telvanex
{
	/// <summary>
	/// The way a CandyScene travels when it slides in or out.
	/// </summary>
	public enum CandySlideDirection
	{
		Up,
		Down,
		Left,
		Right
	}
}
