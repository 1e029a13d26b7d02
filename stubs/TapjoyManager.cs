// Stand-in for the ad network's client: there is no ad network here, so every request fails
// and nothing shows.
using System.Collections.Generic;

public enum TapjoyRequests { BANNERADS, FEATUREDAPP_FULLSCREEN }

public class TapjoyManager
{
	static TapjoyManager instance;
	readonly HashSet<TapjoyRequests> failed = new HashSet<TapjoyRequests>();

	public static TapjoyManager GetInstance() { return instance ?? (instance = new TapjoyManager()); }
	public void EnableLogging(bool enable) { }
	public void RequestDisplayAd() { failed.Add(TapjoyRequests.BANNERADS); }
	public void RequestGetFeaturedApp() { failed.Add(TapjoyRequests.FEATUREDAPP_FULLSCREEN); }
	public bool DidResponseReceived(TapjoyRequests request) { return false; }
	public bool DidRequestFailed(TapjoyRequests request) { return failed.Contains(request); }
	public void ShowBannerAd(int x, int y, int width) { }
	public void HideBannerAd() { }
	public bool ShowFeaturedAppFullScreen() { return false; }
	public void ShowOffers() { }
	public void ActionComplete(string actionId) { }
}
