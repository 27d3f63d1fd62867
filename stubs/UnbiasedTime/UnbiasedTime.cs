// Stand-in for the Unbiased Time asset: UnbiasedTime.Instance.Now() gives the device clock.
using System;

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime();

	public DateTime Now()
	{
		// Plain device time; the asset's Now() corrects for changes made to the device clock.
		return DateTime.Now;
	}
}
