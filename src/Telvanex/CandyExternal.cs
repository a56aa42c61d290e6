namespace Telvanex
{
	/// <summary>
	/// What the app left for when it was paused; NONE means a normal pause, which ends the session.
	/// </summary>
	public enum CandyExternal
	{
		NONE
	}
}
