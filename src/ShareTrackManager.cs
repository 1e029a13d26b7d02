/*
 * Sends user-track requests (share, list, rate, download, fetch, image, version check) as form
 * posts and reports progress through the static onChangedState event. Each Request* method resets
 * state, picks a parser and URL, stores its parameters in private fields and raises the event with
 * REQUEST. CreateSubmit later turns the non-null fields into a WWWManager form. When a screenshot
 * is wanted it first runs the ScreenShotPNG coroutine, which attaches a resized PNG and sets
 * _readyToSend so that a later CreateSubmit call posts it. Update raises the event a second time
 * once IsDone reports completion.
 */
using UnityEngine;
using System.Collections;

public class ShareTrackManager : ServerManager
{
	public static string FIELD_NAME = "name"; //Holds the name of the track
	public static string FIELD_COUNTRY = "country"; //Holds the country of the requester
	public static string FIELD_CONTENT = "content"; //Holds the content of the track (Track Code)
	public static string FIELD_ACTION = "action"; //Holds the request action
	public static string FIELD_FILE_UPDATE = "fileUpload"; //Holds the screenshot file
	public static string FIELD_CREATED_BY = "createdBy"; //Holds the creator of the track
	public static string FIELD_PLATFORM = "platform"; //Holds the platform of the requester
	public static string FIELD_VERSION = "version"; //Holds the version of the app
	public static string FIELD_LIST_TYPE = "type"; //Holds the list order type
	public static string FIELD_VIEW_PAGE = "viewPage"; //Next view page
	public static string FIELD_NEXT_PAGE = "nextPage"; //Next list page
	public static string FIELD_RATE = "rate"; //Rate track
	/// <summary>
	/// CreateSubmit adds every element of _idTrackVersion under this same key, one field per
	/// element.
	/// </summary>
	public static string FIELD_TRACK_VERSION = "trackVersion[]";
	
	//Share track **URL**
	private const string REQUEST_SHARE_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/add_track.php";
	//List track **URL**
	private const string REQUEST_LIST_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/list_track.php";
	//Rate track **URL**
	private const string REQUEST_RATE_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/rate_track.php";
	//Download track **URL**
	private const string REQUEST_DOWNLOAD_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/download_track.php";
	//Get User track **URL**
	private const string REQUEST_GET_USER_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/get_track.php";
	//Get Track Image **URL**
	private const string REQUEST_GET_TRACK_IMAGE_URL = "http://www.games-host.example/games/htr/user_tracks/upload/";
	//Check Track update **URL**
	private const string REQUEST_CHECK_UPDATE_TRACK_URL = "http://www.games-host.example/games/htr/user_tracks/check_update_track.php";
	
	
	//Screenshot constants
	public const int SCREENSHOT_WIDTH = 257;
	/// <summary>
	/// Target size of the uploaded screenshot; ScreenShotPNG resamples the full screen to 257 by
	/// 161 whatever the screen's aspect ratio.
	/// </summary>
	public const int SCREENSHOT_HEIGHT = 161;
	
	public delegate void ChangedEventHandler(ServerManager.SMStates state, MessageJSON message);
	/// <summary>
	/// Static, so one subscriber list serves every instance; handlers get REQUEST when a request is
	/// queued and the current transactionState once the connection completes.
	/// </summary>
	public static event ChangedEventHandler onChangedState;
	
	/// <summary>
	/// Sent as its integer value (0, 1 or 2) in the action field, so renumbering changes what is
	/// sent.
	/// </summary>
	public enum Action
	{
		SAVE = 0,
		UPDATE = 1,
		DELETE = 2
	};
	private Action _userAction;
	
	/// <summary>
	/// Set by every Request* method and cleared by Update after the completion event, so that event
	/// fires once per request.
	/// </summary>
	private bool _sendingRequest = false; //Determinate when is sending a request
	private string _content;
	private string _id;
	private string _name;
	private string _createdBy;
	private string _platform;
	private string _version;
	private string _viewPage;
	private string _nextPage;
	private string _orderTracksBy;
	private string _rate;
	/// <summary>
	/// When true, CreateSubmit holds back submission until ScreenShotPNG has attached the image.
	/// </summary>
	private bool _screenshot;
	/// <summary>
	/// Gate between building the form and submitting it: set directly when no screenshot is needed,
	/// by the coroutine otherwise, and cleared after each Submit.
	/// </summary>
	private bool _readyToSend = false;
	
	private string[] _idTrackVersion;
	
	public ShareTrackManager ()
	{
	}
	
	/// <summary>
	/// Bilinear resize into a new width by height texture, reading from an instantiated clone of
	/// tex that is destroyed before returning; only algo 1 resamples, and the caller in this file
	/// passes 1.
	/// </summary>
	private Texture2D ResizeTexture(Texture2D tex, int width, int height, int algo = 0)
	{
		Texture2D newTexture = new Texture2D(width, height);
		Texture2D oldTexture = (Texture2D)GameObject.Instantiate(tex, Vector3.zero, Quaternion.identity);
		
		float fx,fy,distanceX,distanceY,top,bottom;
		
		int x,nx,y,ny;
		
		
		Color cTopLeft,cTopRight,cBottomLeft,cBottomRight;
		switch(algo)
		{
		case 1:
			 cTopLeft = new Color();
			 cTopRight = new Color();
			 cBottomLeft = new Color();
			 cBottomRight = new Color();
			
			// Source pixels per target pixel, e.g. a 1000-pixel-wide screen down to 257 gives
			// stepX of about 3.891.
			float stepX = (float)oldTexture.width/width;
			float stepY = (float)oldTexture.height/height;
			
			for (int ix = 0; ix < width; ix++)
		    {
		        for (int iy = 0; iy < height; iy++)
		        {
		        	
		            x = (int)Mathf.Floor(ix*stepX);
		            y = (int)Mathf.Floor(iy*stepY);
		            // The right and lower neighbours are clamped to the last column or row, so
		            // edge pixels blend with themselves instead of reading out of range.
		            nx = x+1;
		            if (nx >= oldTexture.width) nx = x;
		            ny = y+1;
		            if ( ny >= oldTexture.height) ny = y;
		            // Fractional offsets weight the neighbours: with stepX about 3.891 and ix = 1,
		            // x = 3, nx = 4 and fx is about 0.891, so the top row blends 0.109 of pixel 3
		            // with 0.891 of pixel 4.
		            fx = ix*stepX-x;
		            fy = iy*stepY-y;
		            distanceX = 1.0f - fx;
		            distanceY = 1.0f - fy;
		            
		            cTopLeft = oldTexture.GetPixel(x,y);
		            cTopRight = oldTexture.GetPixel(nx,y);
		            cBottomLeft = oldTexture.GetPixel(x,ny);
		            cBottomRight = oldTexture.GetPixel(nx,ny); 
		            
		            // Each channel is interpolated across the top and bottom rows, then between
		            // them vertically; alpha is not read, and the three-argument Color gets alpha
		            // 1.
		            top = (distanceX * cTopLeft.b )+ (fx * cTopRight.b);
		            bottom = (distanceX * cBottomLeft.b) + (fx * cBottomRight.b);
		            float b = (distanceY*top) + (fy*bottom);
		            top = (distanceX * cTopLeft.g )+ (fx * cTopRight.g);
		            bottom = (distanceX * cBottomLeft.g) + (fx * cBottomRight.g);
		            float g = (distanceY*top) + (fy*bottom);
		            top = (distanceX * cTopLeft.r )+ (fx * cTopRight.r);
		            bottom = (distanceX * cBottomLeft.r) + (fx * cBottomRight.r);
		            float r = (distanceY*top) + (fy*bottom);
		            newTexture.SetPixel(ix,iy, new Color(r,g,b));
		        }
		    }
		    // Apply commits the SetPixel writes once, after the whole loop rather than per pixel.
		    newTexture.Apply();
		   
			break;
		default:
			
			Debug.Log("not implemented");
			break;
		}
		Destroy(oldTexture);
		return newTexture;
	}
	
	/// <summary>
	/// Coroutine that captures the screen, shrinks it and attaches it as a PNG under fileUpload,
	/// then marks the form ready. It finds the pivot camera and the semente track by name, raises
	/// the camera's depth and stops track rotation for the capture, then sets depth to -100 and
	/// turns rotation back on.
	/// </summary>
	private IEnumerator ScreenShotPNG(string imgName)
	{
		GameObject pivot = GameObject.Find("pivot");
		Camera camera3D = null;
		if (pivot!=null)
		{
			// The camera is taken from the pivot's first child.
			camera3D = pivot.transform.GetChild(0).GetComponent<Camera>();
			camera3D.depth = 1;
		}
		
		GameObject semente = GameObject.Find("semente");
		PlayerTrackLoad script = null;
		if (semente!=null)
		{
			script = semente.GetComponent<PlayerTrackLoad>();
			if (script!=null)
				script.setTrackRotating(false);
		}
		// A missing camera or track only logs an error; the capture still runs with whatever the
		// screen shows.
		if (camera3D == null || semente == null)
		{
			Debug.LogError("Camera ou pista nao foi encontrado na cena");
		}
		
		// Waiting for the end of the frame lets ReadPixels read the finished frame drawn with the
		// new camera depth and the stopped track.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		// RGB24 without mipmaps, sized to the whole screen so ReadPixels copies all of it.
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false) ;
		
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		Texture2D tmp = ResizeTexture(tex, SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT, 1);
		byte[] bytes = tmp.EncodeToPNG();
		Destroy(tex);
		Destroy(tmp);
		
		// The file name is the device identifier plus the track name, e.g. deviceId_MyTrack.png.
		_submit.AddBinaryField(FIELD_FILE_UPDATE, bytes, imgName+".png", "image/png" );
		if (camera3D != null)
			camera3D.depth = -100;
		if (script!=null)
			script.setTrackRotating(true);
	
		// Only after the image is attached does this let a later CreateSubmit call submit the
		// form.
		_readyToSend = true;
	}
	
		
	/// <summary>
	/// Builds the form only while _submit is null and submits it only when _readyToSend is set.
	/// Each optional field is sent only when non-null. With a screenshot, the first call only
	/// starts the coroutine; a later call, after the coroutine sets the flag, performs the submit.
	/// </summary>
	public override void CreateSubmit()
	{
		if (_submit == null)
		{
			_submit = new WWWManager(_url, false);
			// A fresh hash value and the device identifier go into every request this class
			// builds.
			string hashFields = HTRUtils.Md5Sum(HTRUtils.GetRandomCoseno());
			_submit.AddField(ParseJSON.FIELD_HASH, hashFields);
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			_submit.AddField(ParseJSON.FIELD_IDENTIFIER, deviceId);
			_submit.AddField(FIELD_ACTION, (int)_userAction);
			if (_id!=null)
				_submit.AddField(ParseJSON.FIELD_ID, _id);
			if (_content!=null)
				_submit.AddField(FIELD_CONTENT, _content);
			if (_name!=null)
				_submit.AddField(FIELD_NAME, _name);
			if (_createdBy!=null)
				_submit.AddField(FIELD_CREATED_BY, _createdBy);
			if (_platform!=null)
				_submit.AddField(FIELD_PLATFORM, _platform);
			if (_version!=null)
				_submit.AddField(FIELD_VERSION, _version);
			if (_orderTracksBy!=null)
				_submit.AddField(FIELD_LIST_TYPE, _orderTracksBy);
			if (_nextPage!=null)
				_submit.AddField(FIELD_NEXT_PAGE, _nextPage);
			if (_viewPage!=null)
				_submit.AddField(FIELD_VIEW_PAGE, _viewPage);
			if (_rate!=null)
				_submit.AddField(FIELD_RATE, _rate);
			if (_idTrackVersion!=null)
			{
				for (int i=0; i<_idTrackVersion.Length; i++)
				{
					_submit.AddField(FIELD_TRACK_VERSION, _idTrackVersion[i]);
				}
			}
			// With no screenshot the form is ready at once, so this same call falls through and
			// submits.
			if (_screenshot)
				StartCoroutine(ScreenShotPNG(deviceId+"_"+_name));
			else
				_readyToSend = true;
		}
		
		if (_submit!= null && _readyToSend)
		{
			
			_startTime = Time.time;
			_submit.Submit();
			
			// Cleared so repeated CreateSubmit calls do not resubmit the same form.
			_readyToSend = false;
		}
	}
	public override bool IsReadyToSend ()
	{
		return _readyToSend;
	}
	
	/// <summary>
	/// Resets every request parameter to its unset value (null, SAVE or false); it does not touch
	/// _submit, _url or _json.
	/// </summary>
	public override void CleanFields()
	{
		_userAction = ShareTrackManager.Action.SAVE;
		_content = null;
		_name = null;
		_createdBy = null;
		_platform = null;
		_version = null;
		_id = null;
		_orderTracksBy =null;
		_viewPage = null;
		_nextPage = null;
		_rate = null;
		_screenshot = false;
		_readyToSend = false;
		_idTrackVersion = null;
		_sendingRequest = false;
	}
	
	/// <summary>
	/// Queues a save, update or delete of a track: stores the parameters, selects the share URL and
	/// parser, sets the state to REQUEST and raises onChangedState at once with the current
	/// _message. Nothing is sent here; CreateSubmit does that. The other Request* methods follow
	/// the same sequence with their own fields.
	/// </summary>
	public void RequestShareTrack(Action action, string trackID, string createdBy, string trackName, string track, string platform, string version, bool screenshot)
	{
		CleanAllFields();
		_json = new RequestShareTrackParseJSON();
		_id = trackID;
		_name = trackName;
		_content = track;
		_userAction = action;
		_createdBy = createdBy;
		_platform = platform;
		_version = version;
		
		_screenshot = screenshot;
		
		_url = REQUEST_SHARE_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	public void RequestListTrack(string viewPage, string nextPage, string orderBy, string platform, string version)
	{
		CleanAllFields();
		_json = new RequestListTrackParseJSON();
		_nextPage = nextPage;
		_viewPage = viewPage;
		_orderTracksBy = orderBy;
		_platform = platform;
		_version = version;
		
		_url = REQUEST_LIST_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	public void RequestRateTrack(string trackID, string rate, string platform, string version)
	{
		CleanAllFields();
		// Reuses the share parser for the rating reply.
		_json = new RequestShareTrackParseJSON();
		_id = trackID;
		_rate = rate;
		_platform = platform;
		_version = version;
		
		_url = REQUEST_RATE_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	public void RequestDownloadTrack(string trackID, string platform, string version)
	{
		CleanAllFields();
		// Reuses the share parser for the download reply.
		_json = new RequestShareTrackParseJSON();
		_id = trackID;
		_platform = platform;
		_version = version;

		_url = REQUEST_DOWNLOAD_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	public void RequestGetUserTrack(string trackID, string platform, string version)
	{
		CleanAllFields();
		_json = new RequestListTrackParseJSON();
		_id = trackID;
		_platform = platform;
		_version = version;
		
		_url = REQUEST_GET_USER_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	/// <summary>
	/// Sets no track fields; the image name is appended to the upload folder URL instead.
	/// </summary>
	public void RequestGetTrackImage(string trackImageName)
	{
		CleanAllFields();
		_json = new RequestTrackImageParseJSON();
		
		_url = REQUEST_GET_TRACK_IMAGE_URL+trackImageName;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	/// <summary>
	/// Each string in idTrackWithVersion becomes one trackVersion[] field; a null array sends none.
	/// </summary>
	public void RequestCheckTrackVersions(string[] idTrackWithVersion,string platform, string version)
	{
		CleanAllFields();
		_json = new RequestListTrackParseJSON();
		_platform = platform;
		_version = version;
		_idTrackVersion = idTrackWithVersion;
		
		_url = REQUEST_CHECK_UPDATE_TRACK_URL;
		transactionState = ServerManager.SMStates.REQUEST;
		_sendingRequest = true;
		if (onChangedState != null)
			onChangedState(transactionState, _message);
	}
	
	
	/// <summary>
	/// Polls each frame while a request is outstanding; once IsDone reports completion it clears
	/// _sendingRequest first, so the event is raised only once, then reports transactionState and
	/// _message to subscribers.
	/// </summary>
	public void Update()
	{
		if (_sendingRequest && IsDone())
		{
			_sendingRequest = false;
			
			if (onChangedState != null)
				onChangedState(transactionState, _message);
		}
			
	}
}
