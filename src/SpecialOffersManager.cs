/*
 * Requests special offers for a platform and app version and reports progress through its own
 * static onChangedState event. RequestSpecialOffer stores the fields, sets REQUEST and raises the
 * event; CreateSubmit builds and posts the form; Update raises the event again when the connection
 * completes.
 */
using UnityEngine;

public class SpecialOffersManager : ServerManager
{
	public static string FIELD_PLATFORM = "platform"; //Holds the platform of the requester
	public static string FIELD_VERSION = "version"; //Holds the version of the app
	
	//Special offer query **URL**
	private const string REQUEST_SPECIAL_OFFER_URL = "http://www.games-host.example/games/htr/special_offers/special_offers.php";
	
	public delegate void ChangedEventHandler(ServerManager.SMStates state, MessageJSON message);
	public static event ChangedEventHandler onChangedState;
	
	private bool _sendingRequest = false; //Determinate when is sending a request
	private string _platform;
	private string _version;
	
	public SpecialOffersManager ()
	{
	}
	
	/// <summary>
	/// There is no ready flag here: the form is built and submitted in the same call, and only
	/// while _submit is null.
	/// </summary>
	public override void CreateSubmit()
	{

		if (_submit == null)
		{
			_submit = new WWWManager(_url, false);
			string hashFields = HTRUtils.Md5Sum(HTRUtils.GetRandomCoseno());

			_submit.AddField(ParseJSON.FIELD_HASH, hashFields);
			_submit.AddField(ParseJSON.FIELD_IDENTIFIER, SystemInfo.deviceUniqueIdentifier);
			if (_platform!=null)
				_submit.AddField(FIELD_PLATFORM, _platform);
			if (_version!=null)
				_submit.AddField(FIELD_VERSION, _version);

			_startTime = Time.time;
			_submit.Submit();
		}
	}
	public override void CleanFields()
	{
		_platform = null;
		_version = null;
		_sendingRequest = false;
	}
	
	public void RequestSpecialOffer(string platform, string version, string store)
	{
		CleanAllFields();
		_json = new RequestSpecialOfferParseJSON();
		_platform = platform;
		_version = version;
		 
		_url = REQUEST_SPECIAL_OFFER_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	public void Update()
	{
		if (_sendingRequest && IsDone())
		{
			// Cleared before raising the event so completion is reported once.
			_sendingRequest = false;
			
			if (onChangedState != null)
				onChangedState(transactionState, _message);
		}
			
	}
}
