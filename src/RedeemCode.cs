/*
 * Redeems a code in two server round trips. SendRedeem posts the code together with the player
 * state. Update polls IsDone, and on success ParseRedeemResponse checks the returned user name,
 * maps the product to a coin amount and sends a confirmation. When that second reply succeeds,
 * SaveRedeem credits and saves the coins. Separately, holding the redeem button active for over
 * five seconds opens the REDEEM panel, and every failure shows its text on the EARNED COINS panel.
 */
using UnityEngine;
using System;


public class RedeemCode : RedeemManager {
	
	public SpriteText responseMsg;
	public UIPanelManager panelManager;
	
	private bool pressingRedeem = false;
	
	/// <summary>
	/// Each flag marks which of the two requests is pending, so Update handles a finished reply
	/// only for the request it is waiting on.
	/// </summary>
	private bool requestSent_code = false, requestSent_confirmDone = false;
	private float timePressingRedeem = 0.0f;
	
	public UIButton redeemBtn;
	public UITextField redeemField;
	
	private uint _tmpRedeemValue = 0;
	
	void Start(){
		
	}
	
	void Update () {
		
		if( pressingRedeem == true ){
			
			if( redeemBtn.controlState == UIButton.CONTROL_STATE.ACTIVE ){
				// Dividing by Time.timeScale undoes game-speed scaling, so the five-second hold is
				// measured in unscaled time.
				timePressingRedeem += Time.deltaTime / Time.timeScale;
				if( timePressingRedeem > ( 5.0f ) ){
					pressingRedeem = false;
					panelManager.BringIn("REDEEM");
				}
			}else{
				// Releasing the button before five seconds cancels the hold, and the timer
				// restarts from zero on the next ToRedeemPane.
				pressingRedeem = false;
			}
		}
		
		if( requestSent_code == true && IsDone() ){
			
			MessageJSON msg = GetMessage();
			
			// An error code of 0 means success. A null message or any other code shows the
			// server's text in upper case, or a generic message when there is no text.
			if(msg != null && msg.error == 0){
				ParseRedeemResponse(msg.userName, msg.product);
			}
			else{
				if(msg != null && msg.msgError != null) responseMsg.Text = msg.msgError.ToUpper();
				else 									responseMsg.Text = "AN ERROR OCURRED.\nPLEASE TRY AGAIN.";
				
				panelManager.BringIn("EARNED COINS");
			}
			
			// The flag is cleared after handling, so each reply is processed once.
			requestSent_code = false;
		}
		
		if( requestSent_confirmDone == true && IsDone() ){
			
			MessageJSON msg = GetMessage();
			
			if(msg != null && msg.error == 0){
				SaveRedeem();
			}
			else{
				if(msg != null && msg.msgError != null) responseMsg.Text = msg.msgError.ToUpper();
				else 									responseMsg.Text = "AN ERROR OCURRED.\nPLEASE TRY AGAIN.";
				
				panelManager.BringIn("EARNED COINS");
			}
			requestSent_confirmDone = false;
		}
	}
	
	private void ToRedeemPane(){
		pressingRedeem = true;
		timePressingRedeem = 0.0f;
		redeemField.Text = string.Empty;
	}
	
	private void SendRedeem(){
		RequestRedeem("HTR Android", redeemField.Text, MainScript.GetPlayerStateAsJSON());
		requestSent_code = true;
	}
	
	/// <summary>
	/// Splits the user name at '@' and passes the part before it to a Java plugin, on Android only.
	/// On any other platform hasAccountName stays false, so the code is rejected.
	/// </summary>
	private void ParseRedeemResponse( string email, string product ){
		
		bool error = false;
		
		string[] emailParts = email.Split('@');
		if( emailParts.Length < 1 ){
			error = true;
		}
		
		if(error == false){
			bool hasAccountName = false;			
			
			if(Application.platform == RuntimePlatform.Android){
				AndroidJNI.AttachCurrentThread();
				AndroidJavaClass invokerClass = new AndroidJavaClass("com.galbelor.plugins.Invoker");
				AndroidJavaObject invoker = invokerClass.CallStatic<AndroidJavaObject>("getInvoker");
				hasAccountName = invoker.Call<bool>("hasAccountName", emailParts[0] );
			}
			
			if(hasAccountName == true){
				
				MenuStore.ItemToBuy itemToBuy = MenuStore.GetItemIDByName( product );
				// ProcessItem stores the coin amount. The confirmation is then sent with the same
				// code text, and the amount waits in _tmpRedeemValue until the second reply
				// arrives.
				bool retProcessItem = ProcessItem( itemToBuy );
				
				if(retProcessItem == true){
					RequestRedeemDone(redeemField.Text);
					requestSent_confirmDone = true;
				}else{
					requestSent_confirmDone = false;
					error = true;
				}
			}else{
				error = true;
			}
		}
		
		if(error){
			responseMsg.Text = "INVALID REDEEM CODE\nPLEASE, TRY AGAIN!";
			panelManager.BringIn("EARNED COINS");
			return;
		}
	}
	
	/// <summary>
	/// Maps a coin pack to a fixed amount; for example, RichCoinsPack stores 160000. Any other item
	/// leaves the total at 0 and returns false, which the caller treats as an invalid code.
	/// </summary>
	private bool ProcessItem(MenuStore.ItemToBuy itemToBuy){
		uint totalCoins = 0;
		
		switch(itemToBuy){					
		case MenuStore.ItemToBuy.BasicCoinsPack:
			totalCoins = 30000;
			break;
		case MenuStore.ItemToBuy.GreatCoinsPack:
			totalCoins = 70000;
			break;
		case MenuStore.ItemToBuy.RichCoinsPack:
			totalCoins = 160000;
			break;
		case MenuStore.ItemToBuy.MillionaireCoinsPack:
			totalCoins = 350000;
			break;
		case MenuStore.ItemToBuy.PresidentialCoinsPack:
			totalCoins = 1000000;
			break;
		case MenuStore.ItemToBuy.SupremeCoinsPack:
			totalCoins = 2000000;
			break;
		}
		
		if(totalCoins > 0){
			_tmpRedeemValue = totalCoins;
			return true;
		}
		
		return false;
	}
	
	private void SaveRedeem(){
		// The amount stays in _tmpRedeemValue after saving, and ProcessItem overwrites it on the
		// next redeem. The coin total is written to PlayerPrefs "grana" as an int.
		if(_tmpRedeemValue > 0){
			responseMsg.Text = "CONGRATULATIONS! YOU\nEARNED " + _tmpRedeemValue + " COINS!";
			panelManager.BringIn("EARNED COINS");
			MainScript.addToGrana(_tmpRedeemValue);
			PlayerPrefs.SetInt("grana", (int)MainScript.getGrana());
		
			SendStatistics.send("REDEEM_" + _tmpRedeemValue);
		}
	}
}
