/*
 * Sends ShareTrackManager, SpecialOffersManager, statistics and redeem requests to the local
 * server from StartServer, or to a fixed raw reply from StartRawServer, and checks what comes
 * back. The constructor subscribes Report to the managers' static onChangedState events, and
 * Dispose unsubscribes it so one test's reports never reach another's list. Send clears the list,
 * fires one request, waits for two reports, checks that the first is REQUEST and returns the
 * second. Ok also requires that second report to be TRANSACTION_FINISHED_OK.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using States = ServerManager.SMStates;

/// <summary>The game's requests going round with the server stand-in, and the request cycle's
/// failures.</summary>
public class ServerRequestTests : GameTest
{
	/// <summary>
	/// Every state change from either manager, in arrival order.
	/// </summary>
	readonly List<(States state, MessageJSON message)> reports = new List<(States, MessageJSON)>();
	readonly ShareTrackManager manager;

	public ServerRequestTests()
	{
		manager = new GameObject("share").AddComponent<ShareTrackManager>();
		// The events are static, so these handlers outlive the test object unless Dispose removes
		// them.
		ShareTrackManager.onChangedState += Report;
		SpecialOffersManager.onChangedState += Report;
	}

	public override void Dispose()
	{
		ShareTrackManager.onChangedState -= Report;
		SpecialOffersManager.onChangedState -= Report;
		base.Dispose();
	}

	void Report(States state, MessageJSON message) { reports.Add((state, message)); }

	/// <summary>Sends one request and returns its final report, after checking REQUEST came first.</summary>
	(States state, MessageJSON message) Send(System.Action request)
	{
		reports.Clear();
		request();
		// This waits for exactly two reports, so it expects each request to report REQUEST and
		// then one final state.
		Until(() => reports.Count == 2);
		Assert.Equal(States.REQUEST, reports[0].state);
		return reports[1];
	}

	MessageJSON Ok(System.Action request)
	{
		var report = Send(request);
		Assert.Equal(States.TRANSACTION_FINISHED_OK, report.state);
		return report.message;
	}

	[Fact]
	public void EveryShareTrackRequestRoundTripsWithTheServer()
	{
		StartServer();
		// The first SAVE gets id "1" and version 1, and the UPDATE of that id raises the version
		// to 2.
		MessageJSON saved = Ok(() => manager.RequestShareTrack(ShareTrackManager.Action.SAVE, "0", "ANA", "Loop One", "0,1,10", "Android", "100", true));
		Assert.Equal("1", saved.id);
		Assert.Equal(1, saved.trackVersion);
		Assert.Equal(2, Ok(() => manager.RequestShareTrack(ShareTrackManager.Action.UPDATE, "1", "ANA", "Loop One", "0,2,10", "Android", "100", false)).trackVersion);
		Ok(() => manager.RequestShareTrack(ShareTrackManager.Action.SAVE, "0", "BIA", "Other", "0,10", "Android", "100", false));
		Ok(() => manager.RequestRateTrack("1", "5", "Android", "100"));
		Ok(() => manager.RequestRateTrack("1", "2", "Android", "100"));
		Ok(() => manager.RequestDownloadTrack("1", "Android", "100"));

		// Listing by downloads gives the one downloaded track with its updated content and version
		// 2; its ratings of 5 and 2 show as "4".
		var list = (ListTrackMessageJSON)Ok(() => manager.RequestListTrack("1", "0", "downloads", "Android", "100"));
		TrackInfo top = (TrackInfo)Assert.Single(list.listTracks);
		Assert.Equal(("Loop One", "ANA", "1", 1, "0,2,10", "4", "2"), (top.name, top.createdBy, top.idUserTrack, top.downloaded, top.content, top.ratingAverage, top.trackVersion));
		var newest = (ListTrackMessageJSON)Ok(() => manager.RequestListTrack("1", "0", "newest", "Android", "100"));
		Assert.Equal("Other", ((TrackInfo)newest.listTracks[0]).name);
		// With the second argument "1", the newest listing reaches the older track.
		var second = (ListTrackMessageJSON)Ok(() => manager.RequestListTrack("1", "1", "newest", "Android", "100"));
		Assert.Equal("Loop One", ((TrackInfo)second.listTracks[0]).name);

		var one = (ListTrackMessageJSON)Ok(() => manager.RequestGetUserTrack("2", "Android", "100"));
		Assert.Equal("Other", ((TrackInfo)one.listTracks[0]).name);
		// Each string pairs an id with the version the client holds, and only track 1, now at
		// version 2, comes back.
		var updates = (ListTrackMessageJSON)Ok(() => manager.RequestCheckTrackVersions(new[] { "1-1", "2-1" }, "Android", "100"));
		Assert.Equal("1", ((TrackInfo)Assert.Single(updates.listTracks)).idUserTrack);

		// The expected bytes are a black PNG of the screenshot size, matching what the first SAVE,
		// sent with the final flag true, stored under the device id and track name.
		var screenshot = new Texture2D(ShareTrackManager.SCREENSHOT_WIDTH, ShareTrackManager.SCREENSHOT_HEIGHT);
		for (int x = 0; x < screenshot.width; x++)
			for (int y = 0; y < screenshot.height; y++) screenshot.SetPixel(x, y, new Color(0, 0, 0));
		var image = (RequestTrackImageParseJSON.ImageMessageJSON)Ok(() => manager.RequestGetTrackImage(SystemInfo.deviceUniqueIdentifier + "_Loop One.png"));
		Assert.Equal(screenshot.EncodeToPNG(), image.image);

		Ok(() => manager.RequestShareTrack(ShareTrackManager.Action.DELETE, "1", null, null, null, "Android", "100", false));
		// After DELETE, fetching the same id fails with "Unknown track".
		var gone = Send(() => manager.RequestGetUserTrack("1", "Android", "100"));
		Assert.Equal(States.TRANSACTION_FINISHED_FAILED, gone.state);
		Assert.Equal("Unknown track", gone.message.msgError);
	}

	[Fact]
	public void AnErrorReplyAMissingImageAnUnreadableReplyOrNoServerFail()
	{
		StartServer();
		// An empty track name fails with error 1; a missing image and a rating for the unknown
		// track 9 fail as well.
		var unnamed = Send(() => manager.RequestShareTrack(ShareTrackManager.Action.SAVE, "0", "ANA", "", "0,10", "Android", "100", false));
		Assert.Equal(States.TRANSACTION_FINISHED_FAILED, unnamed.state);
		Assert.Equal(1, unnamed.message.error);
		Assert.Equal(States.TRANSACTION_FINISHED_FAILED, Send(() => manager.RequestGetTrackImage("none.png")).state);
		Assert.Equal(States.TRANSACTION_FINISHED_FAILED, Send(() => manager.RequestRateTrack("9", "4", "Android", "100")).state);

		// A 200 reply whose body is not JSON fails, and the report carries a null message.
		StartRawServer("HTTP/1.1 200 OK\r\nContent-Length: 8\r\nConnection: close\r\n\r\nnot json");
		var unreadable = Send(() => manager.RequestListTrack("1", "0", "newest", "Android", "100"));
		Assert.Equal((States.TRANSACTION_FINISHED_FAILED, null), (unreadable.state, unreadable.message));

		// With WWW_SERVER cleared, the request fails without reaching a server.
		System.Environment.SetEnvironmentVariable("WWW_SERVER", null);
		Assert.Equal(States.TRANSACTION_FINISHED_FAILED, Send(() => manager.RequestListTrack("1", "0", "newest", "Android", "100")).state);
	}

	[Fact]
	public void AServerThatDoesNotAnswerTimesOut()
	{
		StartRawServer(null);
		reports.Clear();
		manager.RequestDownloadTrack("1", "Android", "100");
		// This steps 29 * 30 frames, or stops earlier if a final report comes. Only REQUEST is
		// there, and 2 more seconds bring the timeout.
		for (int i = 0; i < 29 * 30 && reports.Count < 2; i++) Host.Frame();
		Assert.Single(reports);
		Host.Run(2);
		Assert.Equal(States.TRANSACTION_FINISHED_TIMEOUT, reports[1].state);
	}

	[Fact]
	public void SpecialOffersAreReportedAsRequestThenOk()
	{
		StartServer();
		var offers = new GameObject("offers").AddComponent<SpecialOffersManager>();
		var message = (SpecialOfferMessageJSON)Ok(() => offers.RequestSpecialOffer("Android", "100", "GooglePlay"));
		// The default offer data holds offers "1" to "5" in this order.
		Assert.Equal(new[] { "1", "2", "3", "4", "5" }, message.listSpecialOffers.ConvertAll(o => o.idSpecialOffer));
	}

	[Fact]
	public void StatisticsReachTheServerWhichCountsEachItem()
	{
		StartServer();
		SendStatistics.send("Quick Play");
		SendStatistics.send("Quick Play");
		// Each send reaches the server, which counts the same item twice.
		Until(() => server.statistics.GetValueOrDefault("Quick Play") == 2);
	}

	[Fact]
	public void RedeemCodesAreAnsweredOnceAndUsedUpByDone()
	{
		StartServer();
		var redeem = new GameObject("redeem").AddComponent<RedeemManager>();
		redeem.RequestRedeem("HTR Android", "WELCOME30K", MainScript.GetPlayerStateAsJSON());
		// IsDone is passed as the poll condition, and the first answer carries the code's user and
		// product.
		Until(redeem.IsDone);
		Assert.Equal(("player@example.com", "BasicCoinsPack"), (redeem.GetMessage().userName, redeem.GetMessage().product));
		redeem.RequestRedeemDone("WELCOME30K");
		Until(redeem.IsDone);
		Assert.Equal(States.TRANSACTION_FINISHED_OK, redeem.transactionState);
		// After RequestRedeemDone the same code is refused as invalid.
		redeem.RequestRedeem("HTR Android", "WELCOME30K", MainScript.GetPlayerStateAsJSON());
		Until(redeem.IsDone);
		Assert.Equal((States.TRANSACTION_FINISHED_FAILED, "Invalid redeem code"), (redeem.transactionState, redeem.GetMessage().msgError));
	}
}
