using UnityEngine;

/// <summary>
/// Asks the server about a redeem code and confirms it once used, with the request cycle of
/// ServerManager; the reply gives the email (userName) and product.
/// </summary>
public class RedeemManager : ServerManager
{
	public static string FIELD_APP = "app"; //Holds the app name
	public static string FIELD_CODE = "code"; //Holds the redeem code
	public static string FIELD_PLAYER_STATE = "playerState"; //Holds the player state as JSON
	
	//Redeem code **URL**
	private const string REQUEST_REDEEM_URL = "http://www.games-host.example/games/htr/redeem/redeem.php";
	//Redeem done **URL**
	private const string REQUEST_REDEEM_DONE_URL = "http://www.games-host.example/games/htr/redeem/redeem_done.php";
	
	private string _app;
	private string _code;
	private string _playerState;
	
	/// <summary>
	/// The request is built and submitted only once, while _submit is still null.
	/// </summary>
	public override void CreateSubmit()
	{
		if (_submit == null)
		{
			_submit = new WWWManager(_url, false);
			_submit.AddField(ParseJSON.FIELD_HASH, HTRUtils.Md5Sum(HTRUtils.GetRandomCoseno()));
			_submit.AddField(ParseJSON.FIELD_IDENTIFIER, SystemInfo.deviceUniqueIdentifier);
			// Fields left null are not sent, so a redeem done request carries only the code.
			if (_app != null)
				_submit.AddField(FIELD_APP, _app);
			if (_code != null)
				_submit.AddField(FIELD_CODE, _code);
			if (_playerState != null)
				_submit.AddField(FIELD_PLAYER_STATE, _playerState);
			
			// The start time is taken just before the submit.
			_startTime = Time.time;
			_submit.Submit();
		}
	}
	
	public override void CleanFields()
	{
		_app = null;
		_code = null;
		_playerState = null;
	}
	
	public void RequestRedeem(string app, string code, string playerStateJSON)
	{
		// Fields are cleared first so nothing from an earlier request is sent with this one.
		CleanAllFields();
		_json = new ParseJSON();
		_app = app;
		_code = code;
		_playerState = playerStateJSON;
		
		_url = REQUEST_REDEEM_URL;
		// The state is set last, after the URL and fields are ready.
		transactionState = ServerManager.SMStates.REQUEST;
	}
	
	public void RequestRedeemDone(string code)
	{
		CleanAllFields();
		_json = new ParseJSON();
		_code = code;
		
		_url = REQUEST_REDEEM_DONE_URL;
		transactionState = ServerManager.SMStates.REQUEST;
	}
}
