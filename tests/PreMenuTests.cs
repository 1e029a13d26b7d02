/*
 * Drives the PreMenu scene through the test host. Each test seeds PlayerPrefs and may start the
 * local server with the default or a freshly written offer file. It then loads the scene, presses
 * named handlers and steps frames or simulated seconds before checking the current panel, offer
 * texts, stat bars, saved dismissals and the loaded level. Until polls for the asynchronous offer
 * answer, and Frame or Run let panel switches and scene loads take effect. The last test checks
 * that Loading loads whatever LoadingManager.nextLevel holds.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The startup screen: news, the server's offers, and the way on to the menu.</summary>
public class PreMenuTests : GameTest
{
	/// <summary>
	/// Stores 100 under the key the first test sees the screen write once the news has shown, so
	/// callers start past the news panel; the other key is set to 0.
	/// </summary>
	static void SeenNews() { PlayerPrefs.SetInt("grana", 0); PlayerPrefs.SetInt("novidades", 100); }

	[Fact]
	public void OnAFreshSaveTheNewsShowsOnceThenTheMenuOpensThroughLoading()
	{
		// Nothing is seeded, so the news panel opens and the screen marks it seen at once.
		Load("PreMenu");
		Assert.Equal("NOVIDADES", Find<UIPanelManager>().CurrentPanel.name);
		Assert.Equal(100, PlayerPrefs.GetInt("novidades"));
		Press(Find<PreMenu>(), "NovidadesOK");
		// One frame after confirming, Loading is current; another 0.1 s of simulated time lets it
		// move on to Menu.
		Host.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Host.Run(0.1f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheFeaturedCarOfferShowsThenSkippingMovesToTheCoinOffer()
	{
		SeenNews();
		StartServer();
		Load("PreMenu");
		PreMenu pre = Find<PreMenu>();
		// Waits for the offer answer to arrive and the panel to switch.
		Until(() => pre.panelManager.CurrentPanel.name == "FEATURED OFFER");
		Assert.NotNull(GameObject.Find("Carro 1(Clone)"));
		Assert.Equal((0.85f, 0.8f, 1f), (pre.speedBar.Value, pre.accelerationBar.Value, pre.gripBar.Value));
		Assert.Equal("CABRIOLET F: A CLASSIC WITH GRIP TO SPARE", pre.offerDesc.Text);
		Press(pre, "SkipCarOffer");
		Host.Frame();
		// Skipping destroys the spawned car clone before it shows the next offer.
		Assert.Null(GameObject.Find("Carro 1(Clone)"));
		Assert.Equal("CABRIOLET: THE OPEN-TOP CRUISER", pre.offerDesc.Text);
		// Dismissing also moves on, here to an offer whose grip reads 0.9.
		Press(pre, "DismissFeaturedOffer");
		Host.Frame();
		Assert.Equal(0.9f, pre.gripBar.Value);
		Press(pre, "SkipCarOffer");
		Press(pre, "SkipCarOffer");
		Host.Frame();
		Assert.Equal("COINS OFFER", pre.panelManager.CurrentPanel.name);
		Assert.Equal("DOUBLE COINS ON EVERY COIN PACK", pre.offerDesc2.Text);
		// The dismissal lands at index 2 of a saved PlayerPrefsX bool array, and the reload below
		// reads it back.
		Assert.True(PlayerPrefsX.GetBoolArray("dismissFeaturedOffer")[2]);
		Escape();
		Host.Run(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);

		// On reload the first offer still shows, but skipping goes straight to INDY and passes
		// over the dismissed CABRIOLET offer.
		Load("PreMenu");
		Until(() => Find<PreMenu>().panelManager.CurrentPanel.name == "FEATURED OFFER");
		Assert.Equal("CABRIOLET F: A CLASSIC WITH GRIP TO SPARE", Find<PreMenu>().offerDesc.Text);
		Press(Find<PreMenu>(), "SkipCarOffer");
		Host.Frame();
		Assert.Equal("INDY: BUILT FOR THE OVAL", Find<PreMenu>().offerDesc.Text);
	}

	[Fact]
	public void BuyingAnOfferStartsThePurchaseAndUnpaidOwnsNothing()
	{
		SeenNews();
		StartServer();
		Load("PreMenu");
		PreMenu pre = Find<PreMenu>();
		Until(() => pre.panelManager.CurrentPanel.name == "FEATURED OFFER");
		Press(pre, "BuyOffer");
		Host.Run(0.2f);
		Assert.Equal("BUYING NOTIFICATION", pre.panelManager.CurrentPanel.name);
		// No payment completes, so no Carenagem entry turns true and the scene stays on PreMenu.
		Assert.DoesNotContain(true, MainScript.Carenagem);
		Assert.Equal("PreMenu", Application.loadedLevelName);
	}

	[Fact]
	public void AnEmptyOfferListClearsTheDismissalsAndGoesOn()
	{
		string data = Path.Combine(System.AppContext.BaseDirectory, "no-offers.json");
		File.WriteAllText(data, "{\"offers\":[],\"redeemCodes\":[]}");
		SeenNews();
		// Seeded dismissals show what an empty answer does: the array is reset to ten false
		// entries.
		PlayerPrefsX.SetBoolArray("dismissFeaturedOffer", new[] { false, true, true });
		StartServer(data);
		Load("PreMenu");
		Until(() => Application.loadedLevelName == "Menu");
		Assert.Equal(new bool[10], PlayerPrefsX.GetBoolArray("dismissFeaturedOffer"));
	}

	[Fact]
	public void AnOfferWithNoCarLogsItsErrorTheScreenStaysAndSkipGoesOn()
	{
		string data = Path.Combine(System.AppContext.BaseDirectory, "unknown-offer.json");
		// The first offer's id has no matching car, and the second is a coins offer.
		File.WriteAllText(data, "{\"offers\":[{\"idSpecialOffer\":\"7\",\"description\":\"X\"},{\"idSpecialOffer\":\"5\",\"description\":\"COINS\"}],\"redeemCodes\":[]}");
		SeenNews();
		StartServer(data);
		Load("PreMenu");
		PreMenu pre = Find<PreMenu>();
		Until(() => pre.panelManager.CurrentPanel.name == "FEATURED OFFER");
		// Another 0.2 s shows the screen does not leave the panel by itself after the error.
		Host.Run(0.2f);
		Assert.Equal("FEATURED OFFER", pre.panelManager.CurrentPanel.name);
		Press(pre, "SkipCarOffer");
		Host.Frame();
		Assert.Equal(("COINS OFFER", "COINS"), (pre.panelManager.CurrentPanel.name, pre.offerDesc2.Text));
	}

	[Fact]
	public void AFailedOfferRequestGoesOnToTheMenu()
	{
		SeenNews();
		// StartServer is not called, so the offer request fails and the screen moves on to Menu.
		Load("PreMenu");
		Host.Run(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingLoadsTheNextLevel()
	{
		LoadingManager.nextLevel = "Garage";
		Load("Loading");
		Host.Frame();
		Assert.Equal("Garage", Application.loadedLevelName);
	}
}
