namespace Telvanex.A7
{
	/// <summary>
	/// What tapping "continue" on a JpMessage does: nothing, run the next action and close, send JP
	/// away, continue once JP has left, or fade the text and show the next message.
	/// </summary>
	public enum A7_CONTINUE_EXITS
	{
		A7_CONTINUE_EXIT_NONE,
		A7_CONTINUE_EXIT_ALL,
		A7_CONTINUE_EXIT_JP,
		A7_CONTINUE_EXIT_AFTER_JP,
		A7_CONTINUE_EXIT_FADE_TEXT_AND_SHOW_NEXT
	}
}
