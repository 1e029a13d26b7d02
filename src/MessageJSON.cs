/*
 * Holds one parsed server reply: an error code that starts at -1, an error text, a user name, a
 * product, an id and a track version. Clone copies every field, and ToString joins them into one
 * log line.
 */
using UnityEngine;

public class MessageJSON : System.ICloneable {
	public string msgError = string.Empty;
	public int error = -1;
	public string userName = string.Empty;
	public string product = string.Empty;
	public string id = null;
	public int trackVersion;
	
	/// <summary>
	/// Copies field by field. Strings are immutable, so the clone can share the same string
	/// references and still be independent.
	/// </summary>
	public object Clone() {
		MessageJSON msgCloned       = new MessageJSON();
		msgCloned.msgError          = msgError;
		msgCloned.error             = error;
		msgCloned.userName          = userName;
		msgCloned.product           = product;
		msgCloned.id                = id;
		msgCloned.trackVersion		= trackVersion;
		
		return msgCloned;
	}

	public override string ToString() {
		return "error = "	+ error + "; " + 
				userName + 
				"; product = " + product +
				"; id = " + id +
				";trackVersion = " + trackVersion +
				"; msgError = " + msgError;
	}
}
