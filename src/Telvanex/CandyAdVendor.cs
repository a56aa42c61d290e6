namespace Telvanex
{
	/// <summary>
	/// An ad network that can serve a rewarded video. No vendor is chosen yet, so references stay null.
	/// </summary>
	public class CandyAdVendor
	{
	}
}
