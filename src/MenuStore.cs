using UnityEngine;

/// <summary>
/// Buys store items through the billing service and, while processList is set, applies each one
/// the service reports paid.
/// </summary>
public class MenuStore : MonoBehaviour {
	
	public enum ItemToBuy {
		None = 0,
		BasicCoinsPack = 1,
		GreatCoinsPack = 2,
		RichCoinsPack = 3,
		MillionaireCoinsPack = 4,
		PresidentialCoinsPack = 5,
		SupremeCoinsPack = 6,
		UnlockAdvancedLevel = 7,
		UnlockProLevel = 8,
		SpecialCar1 = 10,
		SpecialCar2 = 11,
		SpecialCar3 = 12,
		SpecialCar4 = 13
	};
	
	// Coins of packs 1 to 6, as RedeemCode.ProcessItem gives them.
	private static uint[] moedasPacote = new uint[]{30000, 70000, 160000, 350000, 1000000, 2000000};
	
	public bool processList = false;
	
	/// <summary>
	/// True when the purchase was started.
	/// </summary>
	public bool BuyItem(int item) {
		if(!System.Enum.IsDefined(typeof(ItemToBuy), item) || item == 0) return false;
		return BillingService.StartPurchase(((ItemToBuy)item).ToString());
	}
	
	public static ItemToBuy GetItemIDByName(string name) {
		ItemToBuy item;
		if(System.Enum.TryParse(name, out item)) return item;
		return ItemToBuy.None;
	}
	
	void Update() {
		if(!processList) return;
		
		foreach(string product in BillingService.TakePaid()) {
			ItemToBuy item = GetItemIDByName(product);
			if(item >= ItemToBuy.BasicCoinsPack && item <= ItemToBuy.SupremeCoinsPack) {
				MainScript.addToGrana(moedasPacote[(int)item - 1]);
				PlayerPrefs.SetInt("grana", (int)MainScript.getGrana());
			} else if(item == ItemToBuy.UnlockAdvancedLevel) {
				MainScript.UnlockedAdvancedLevel = 1;
				PlayerPrefs.SetInt("UnlockAdvancedLevel", 1);
				MenuCheckUnlocks();
			} else if(item == ItemToBuy.UnlockProLevel) {
				MainScript.UnlockedProLevel = 1;
				PlayerPrefs.SetInt("UnlockProLevel", 1);
				MenuCheckUnlocks();
			} else if(item >= ItemToBuy.SpecialCar1) {
				// Special car n is the car whose stats PreMenu shows for offer n.
				MainScript.Carenagem[15 + (int)item - 9] = true;
				PlayerPrefsX.SetBoolArray("Carenagem", MainScript.Carenagem);
			}
		}
	}
	
	/// <summary>
	/// In the menu, its lock images go at once.
	/// </summary>
	void MenuCheckUnlocks() {
		foreach(MenuInicial menu in (MenuInicial[])FindObjectsOfType(typeof(MenuInicial)))
			menu.SendMessage("CheckUnlocks");
	}
}
