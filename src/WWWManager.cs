/*
 * Wraps one WWW request. Without debug, fields fill a WWWForm posted to the URL; in debug mode,
 * string fields are appended to the URL as an escaped query, a plain GET is made and binary fields
 * are dropped. Submit starts the connection, and the getters return false or null until then.
 */
using UnityEngine;

public class WWWManager
{
	private WWW _connection;
	private WWWForm _form;
	private string _url;
	private bool _debugMode;
	
	public WWWManager (string url, bool debug)
	{
		_url = url;
		_debugMode = debug;
		if (!debug)
			_form = new WWWForm();
	}

    public bool IsDone() 
    {
        if (_connection != null)
		    return _connection.isDone;
		return false;
    }
	public string GetErrorMsg()
	{
		if(_connection != null)
			return _connection.error;
		else
			return null;
	}
	
	public byte[] GetBytes()
	{
		if(_connection != null)
			return _connection.bytes;
		else
			return null;
	}
	public string GetContent()
	{
		if (_connection!=null)
		{
			System.Text.Encoding enc = System.Text.Encoding.UTF8;
			return enc.GetString (_connection.bytes);
		}
		else
			return null;
		
	}
	
	public void AddField(string field, string value)
	{
		if (_form!=null)
			_form.AddField(field, value);
		else
		{
			// The first field opens the query with ?, later ones join with &, e.g. url?a=1&b=2.
			int index = _url.IndexOf("?");
			
			if (index<0)
				_url+="?";
			else
				_url+="&";
			
			_url = _url+field+"="+WWW.EscapeURL(value);
		}
	}
	public void AddField(string field, int value)
	{
		// The number is escaped here and again for a query in the string overload; for plain
		// digits both escapes leave it unchanged.
		AddField(field, WWW.EscapeURL(value.ToString()));
	}
	public void AddBinaryField(string field, byte[] contents, string fileName, string mimeType)
	{
		if (_form!=null)
			_form.AddBinaryData(field, contents, fileName , mimeType);
	}
	
	
		
	public void Submit()
	{
		// A previous connection is disposed first, so calling Submit again restarts the request.
		if (_connection!=null)
		{
			_connection.Dispose();
			_connection = null;
		}
		if (_form!=null)
			_connection = new WWW(_url, _form);
		else
		{
			_connection = new WWW(_url);
			Debug.Log("url = "+ _url);
		}
	}
}
