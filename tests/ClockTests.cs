/*
 * Checks that setting the shared Timef timestamp moves both its millisecond and DateTime readings,
 * that a negative timestamp maps to the epoch, and that Well512 draws stay in range.
 */
using System;
using Xunit;

// A2: the server-shiftable clock and the random numbers.
public class ClockTests
{
	[Fact]
	public void TimestampSetFromServerReadsBackAndRuns()
	{
		long server = 1893553445000; // 2030-01-02 03:04:05 in ms since 1970
		Timef.timestamp = server;
		Assert.InRange(Timef.timestamp - server, 0, 1000);
		Assert.InRange((Timef.time - new DateTime(2030, 1, 2, 3, 4, 5)).TotalSeconds, 0, 1);
	}

	[Fact]
	public void NegativeTimestampClampsToEpoch()
	{
		Assert.Equal(new DateTime(1970, 1, 1), Timef.ToDateTime(-5));
	}

	[Fact]
	public void Well512StaysInRange()
	{
		for (int i = 0; i < 1000; i++)
		{
			// Next(3, 7) is expected within 3 to 6, so its upper bound is exclusive.
			Assert.InRange(Well512.Next(3, 7), 3u, 6u);
			Assert.InRange(Well512.Next(5u), 0u, 4u);
		}
	}
}
