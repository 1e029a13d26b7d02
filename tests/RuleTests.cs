using UnityEngine;
using Xunit;

/// <summary>The rules the screens rest on: coins, the featured banner window, times, saves.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void CoinsArePaidForThePodiumScaledByDifficulty()
	{
		Assert.Equal(new[] { 300, 300, 150, 0 }, new[] { MainScript.CoinsEarned(1, 0), MainScript.CoinsEarned(2, 1), MainScript.CoinsEarned(3, 1), MainScript.CoinsEarned(4, 2) });
		Assert.Equal(750, MainScript.CoinsEarned(1, 2));
	}

	[Fact]
	public void TheFeaturedBannerIsAllowedOnceEveryThreeHundredSeconds()
	{
		Assert.True(MainScript.CanShowFeaturedBanner());
		Assert.False(MainScript.CanShowFeaturedBanner());
		Host.Run(299);
		Assert.False(MainScript.CanShowFeaturedBanner());
		Host.Run(2);
		Assert.True(MainScript.CanShowFeaturedBanner());
	}

	[Fact]
	public void TimesAreTruncatedAndReadBack()
	{
		Assert.Equal(("1:23.45", "0:05.09"), (HTRUtils.FmtTime(83.456f), HTRUtils.FmtTime(5.099f)));
		Assert.Equal(83.45f, HTRUtils.GetFromFmtTime("1:23.45"), 3);
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HTRUtils.Md5Sum("abc"));
	}

	[Fact]
	public void SavedArraysAndTrackInfoComeBackUnchanged()
	{
		var track = new CustomTrackInfo { TrackName = "a,b;\"c\"", TrackID = 4, BestLap = 61.25f, IsShared = true };
		PlayerPrefsX.SetStringArray("t", track.ToStringArray());
		var back = new CustomTrackInfo(PlayerPrefsX.GetStringArray("t"));
		Assert.Equal((track.TrackName, 4, 61.25f, true, true), (back.TrackName, back.TrackID, back.BestLap, back.IsShared, back.IsPlayer));
		Assert.Equal(new[] { "x", "x" }, PlayerPrefsX.GetStringArray("missing", "x", 2));
		Assert.Empty(PlayerPrefsX.GetStringArray("missing", "x"));
		Assert.Equal(new[] { 0, 1, 10 }, PlayerPrefsX.ConvertStringtoIntArray(HTRUtils.IntArrayToString(new[] { 0, 1, 10 })));
	}
}
