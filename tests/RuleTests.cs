/*
 * Checks two static MainScript rules: coin pay by place and difficulty, and a 300 s gate on the
 * featured banner.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the screens rest on: coins and the featured banner window.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void CoinsArePaidForThePodiumScaledByDifficulty()
	{
		// Places 1 and 2 pay 300, place 3 pays 150 and place 4 pays nothing.
		Assert.Equal(new[] { 300, 300, 150, 0 }, new[] { MainScript.CoinsEarned(1, 0), MainScript.CoinsEarned(2, 1), MainScript.CoinsEarned(3, 1), MainScript.CoinsEarned(4, 2) });
		Assert.Equal(750, MainScript.CoinsEarned(1, 2));
	}

	[Fact]
	public void TheFeaturedBannerIsAllowedOnceEveryThreeHundredSeconds()
	{
		// The first call opens the gate and starts the wait; the gate is shut at 299 s and open at
		// 301 s.
		Assert.True(MainScript.CanShowFeaturedBanner());
		Assert.False(MainScript.CanShowFeaturedBanner());
		Host.Run(299);
		Assert.False(MainScript.CanShowFeaturedBanner());
		Host.Run(2);
		Assert.True(MainScript.CanShowFeaturedBanner());
	}
}
