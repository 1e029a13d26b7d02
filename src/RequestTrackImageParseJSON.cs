/// <summary>
/// The reply is the PNG itself, not JSON: it is handed on with the message.
/// </summary>
public class RequestTrackImageParseJSON : ParseJSON
{
	public class ImageMessageJSON : MessageJSON
	{
		public byte[] image;
	}
	
	public override MessageJSON Parse(WWWManager submit)
	{
		ImageMessageJSON message = new ImageMessageJSON();
		message.error = 0;
		message.image = submit.GetBytes();
		return message;
	}
}
