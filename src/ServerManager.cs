using UnityEngine;

/// <summary>
/// The request cycle the server managers share: a Request method cleans the fields, picks a URL
/// and parser and sets REQUEST; IsDone, called every frame, sends and parses the reply.
/// </summary>
public class ServerManager : MonoBehaviour
{
	public enum SMStates
	{
		IDLE,
		REQUEST,
		TRANSACTION_FINISHED_OK,
		TRANSACTION_FINISHED_FAILED,
		TRANSACTION_FINISHED_TIMEOUT
	};
	
	// Seconds of game time a sent request may wait for its reply.
	private const float TIMEOUT = 30f;
	
	public SMStates transactionState = SMStates.IDLE;
	
	protected WWWManager _submit;
	protected string _url;
	protected ParseJSON _json;
	protected MessageJSON _message;
	protected float _startTime;
	
	public virtual void CreateSubmit()
	{
	}
	
	public virtual void CleanFields()
	{
	}
	
	public virtual bool IsReadyToSend()
	{
		return true;
	}
	
	public void CleanAllFields()
	{
		_submit = null;
		_message = null;
		_startTime = Time.time;
		CleanFields();
	}
	
	/// <summary>
	/// OK when the reply parsed with error 0; FAILED on a connection error, an unreadable reply or
	/// another error (its message kept); TIMEOUT when no reply came in time.
	/// </summary>
	public bool IsDone()
	{
		if (transactionState == SMStates.REQUEST)
		{
			CreateSubmit();
			if (_submit != null && _submit.IsDone())
			{
				_message = _submit.GetErrorMsg() == null ? _json.Parse(_submit) : null;
				if (_message != null && _message.error == 0)
					transactionState = SMStates.TRANSACTION_FINISHED_OK;
				else
					transactionState = SMStates.TRANSACTION_FINISHED_FAILED;
			}
			else if (Time.time - _startTime > TIMEOUT)
			{
				transactionState = SMStates.TRANSACTION_FINISHED_TIMEOUT;
			}
		}
		return transactionState != SMStates.REQUEST && transactionState != SMStates.IDLE;
	}
	
	public MessageJSON GetMessage()
	{
		return _message;
	}
}
