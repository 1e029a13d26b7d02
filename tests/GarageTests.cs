/*
 * Drives the Garage scene through its script's public methods and panels, then checks the coin
 * balance, the owned and equipped parts and what went into PlayerPrefs. Each test loads the scene
 * with a known balance, brings in panels by name, presses buttons by sending method names and runs
 * a frame where labels or bars update only then. Store purchases follow BillingService's test
 * answer, which the base class resets to unpaid before each test. The redeem test also needs the
 * in-process game server, whose replies are handled only while Until runs frames.
 */
using UnityEngine;
using Xunit;

/// <summary>The garage: parts, stats, energy, coin packs and redeem codes.</summary>
public class GarageTests : GameTest
{
	/// <summary>
	/// The coins are set after Load, so the scene's first frame runs on the fresh save and the
	/// test's amount holds from then on.
	/// </summary>
	Garage LoadGarage(uint coins)
	{
		Load("Garage");
		MainScript.setGrana(coins);
		return Find<Garage>();
	}

	[Fact]
	public void BuyingAPartTakesItsPriceOnlyOwnedPartsEquipAndBackSavesAll()
	{
		Garage garage = LoadGarage(5000);
		garage.panelManager.BringIn("WHEELS");
		garage.wheelpanel.BringIn("WHEEL 2");
		// Equipping a wheel that is not owned must leave equipment slot 4 unchanged.
		Press(garage, "EquipWheel");
		Assert.Equal(0, MainScript.Equipamentos[4]);
		Press(garage, "BuyWheel");
		Press(garage, "EquipWheel");
		// Labels refresh in a frame: 5000 - 3000 leaves 2000 coins, and WHEEL 2 is owned at
		// Roda[1] and equipped as 1, so the indexes are zero-based.
		Host.Frame();
		Assert.Equal((2000u, true, 1), (MainScript.getGrana(), MainScript.Roda[1], MainScript.Equipamentos[4]));
		Assert.Equal(("BOUGHT", "EQUIPED", "3000"), (garage.buyWheel.Text, garage.equipWheel.Text, garage.precoWheel.Text));

		// Two Escapes leave the garage for the Loading scene, and only then are all arrays checked
		// in the save.
		Escape();
		Escape();
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(2000, PlayerPrefs.GetInt("grana"));
		// Roda[0] was owned before the purchase, and the first Carenagem, Motor and Chassi entries
		// checked below are saved as owned without being bought.
		Assert.Equal(new[] { true, true, false, false, false, false }, PlayerPrefsX.GetBoolArray("Roda"));
		Assert.Equal(1, PlayerPrefsX.GetIntArray("Equipamentos")[4]);
		Assert.True(PlayerPrefsX.GetBoolArray("Carenagem")[2]);
		Assert.True(PlayerPrefsX.GetBoolArray("Motor")[0] && PlayerPrefsX.GetBoolArray("Chassi")[0]);
	}

	[Fact]
	public void WithoutEnoughCoinsNoMoneyShowsAndBackBReturnsAndSpecialCarsAreNotSoldHere()
	{
		Garage garage = LoadGarage(100);
		garage.panelManager.BringIn("CARS");
		garage.carpanel.BringIn("CAR 4");
		Press(garage, "BuyCarro");
		Assert.Equal(("NO MONEY", 100u, false), (garage.panelManager.CurrentPanel.name, MainScript.getGrana(), MainScript.Carenagem[3]));
		// BackB returns from the NO MONEY panel to the panel that opened it.
		garage.BackB();
		Assert.Equal("CARS", garage.panelManager.CurrentPanel.name);
		garage.carpanel.BringIn("CAR 17");
		// CAR 17, Carenagem[16], is refused even with no price check showing: the panel stays on
		// CARS and the coins stay at 100.
		Press(garage, "BuyCarro");
		Assert.Equal(("CARS", 100u, false), (garage.panelManager.CurrentPanel.name, MainScript.getGrana(), MainScript.Carenagem[16]));
	}

	[Fact]
	public void TheStatBarsFollowTheBrowsedPart()
	{
		Garage garage = LoadGarage(0);
		garage.panelManager.BringIn("CARS");
		garage.carpanel.BringIn("CAR 20");
		// The bars change only in a frame after the browsed part changes.
		Host.Frame();
		Assert.Equal((1f, 0.95f, 0.8f), (garage.speed.Value, garage.handling.Value, garage.grip.Value));
		garage.carpanel.BringIn("CAR 6");
		Host.Frame();
		// Expected about 0.1714 (0.1 / 1.4 + 0.1), compared to 4 decimal places.
		Assert.Equal(0.1 / 1.4 + 0.1, garage.speed.Value, 4);
		garage.panelManager.BringIn("WHEELS");
		garage.wheelpanel.BringIn("WHEEL 3");
		Host.Frame();
		// WHEEL 3 gives a grip of 5 / 18, about 0.2778.
		Assert.Equal(5f / 18, garage.grip.Value, 4);
	}

	[Fact]
	public void RefillPaysTenCoinsAPointAndChecaCarroWarnsOnSpecialCars()
	{
		Garage garage = LoadGarage(1000);
		MainScript.Equipamentos[7] = 40;
		// 40 points up to 100 costs 60 × 10 = 600 coins, leaving 400 of 1000.
		Press(garage, "Refill");
		Assert.Equal((400u, 100), (MainScript.getGrana(), MainScript.Equipamentos[7]));
		MainScript.Equipamentos[7] = 0;
		// A full refill from 0 would cost 1000 coins with only 400 held, so neither the coins nor
		// the points change: there is no partial refill.
		Press(garage, "Refill");
		Assert.Equal((400u, 0), (MainScript.getGrana(), MainScript.Equipamentos[7]));

		Press(garage, "ChecaCarro");
		Assert.Equal("GARAGE", garage.panelManager.CurrentPanel.name);
		// 16 is the same index that CAR 17 has in Carenagem, the car the garage refused to sell.
		MainScript.Equipamentos[0] = 16;
		Press(garage, "ChecaCarro");
		Assert.Equal(("EARNED COINS", "THIS CAR DOES NOT\nALLOW CUSTOMIZATIONS."), (garage.panelManager.CurrentPanel.name, garage.warnMsg.Text));
	}

	[Fact]
	public void CoinPacksStartTheStorePurchaseAndOnlyAPaidOneIsCredited()
	{
		Garage garage = LoadGarage(0);
		garage.Coinspanel.BringIn("COINS 2");
		Press(garage, "BuyCoins");
		// Unpaid by default: after 0.2 seconds the buying notification shows and no coins are
		// added.
		Host.Run(0.2f);
		Assert.Equal(("BUYING NOTIFICATION", 0u), (garage.panelManager.CurrentPanel.name, MainScript.getGrana()));

		BillingService.AnswerPaidForTest(true);
		Press(garage, "BuyCoins");
		Host.Frame();
		// One frame after a paid answer, COINS 2 adds 70000 coins, saved under grana at once.
		Assert.Equal((70000u, 70000), (MainScript.getGrana(), PlayerPrefs.GetInt("grana")));
	}

	[Fact]
	public void PaidUnlocksAndSpecialCarsAreAppliedAndSaved()
	{
		BillingService.AnswerPaidForTest(true);
		MenuStore store = LoadGarage(0).menuStore;
		Assert.True(store.BuyItem(8));
		Assert.True(store.BuyItem(11));
		// Item 9 is refused even though billing answers paid.
		Assert.False(store.BuyItem(9));
		Host.Frame();
		// The unlock and the car are in MainScript and in the save after one frame.
		Assert.Equal((1, 1), (MainScript.UnlockedProLevel, PlayerPrefs.GetInt("UnlockProLevel")));
		Assert.True(MainScript.Carenagem[17] && PlayerPrefsX.GetBoolArray("Carenagem")[17]);
	}

	[Fact]
	public void RedeemOpensAfterFiveSecondsAndUnknownOrUnverifiedCodesAreRefused()
	{
		// The server serves server-data.json, so which codes it knows comes from that file.
		StartServer();
		Load("Garage");
		RedeemCode redeem = Find<RedeemCode>();
		Press(redeem, "ToRedeemPane");
		redeem.redeemBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		// At 4.9 seconds the pane has not yet opened; 0.2 seconds more passes 5 and brings in
		// REDEEM.
		Host.Run(4.9f);
		Assert.Equal("GARAGE", redeem.panelManager.CurrentPanel.name);
		Host.Run(0.2f);
		Assert.Equal("REDEEM", redeem.panelManager.CurrentPanel.name);

		redeem.redeemField.Text = "NOPE";
		Press(redeem, "SendRedeem");
		// Until runs frames until the reply is handled and the result panel shows.
		Until(() => redeem.panelManager.CurrentPanel.name == "EARNED COINS");
		Assert.Equal("INVALID REDEEM CODE", redeem.responseMsg.Text);

		redeem.panelManager.BringIn("REDEEM");
		redeem.redeemField.Text = "WELCOME30K";
		Press(redeem, "SendRedeem");
		Until(() => redeem.panelManager.CurrentPanel.name == "EARNED COINS");
		// A code the server knows gets a different refusal message from an unknown one, and no
		// coins.
		Assert.Equal(("INVALID REDEEM CODE\nPLEASE, TRY AGAIN!", 0u), (redeem.responseMsg.Text, MainScript.getGrana()));
	}
}
