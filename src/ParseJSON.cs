using System.Text.Json;

/// <summary>
/// Reads a server reply into a MessageJSON; an unreadable reply gives null.
/// </summary>
public class ParseJSON
{
	public static string FIELD_HASH = "hash"; //Holds the request nonce hash
	public static string FIELD_IDENTIFIER = "identifier"; //Holds the device id
	public static string FIELD_ID = "id"; //Holds the track id
	
	public virtual MessageJSON Parse(WWWManager submit)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(submit.GetContent()))
			{
				return Read(doc.RootElement);
			}
		}
		catch (System.Exception)
		{
			return null;
		}
	}
	
	protected virtual MessageJSON Read(JsonElement root)
	{
		return Fill(new MessageJSON(), root);
	}
	
	protected MessageJSON Fill(MessageJSON message, JsonElement root)
	{
		message.error = int.Parse(Text(root, "error") ?? "-1");
		message.msgError = Text(root, "msgError") ?? string.Empty;
		message.id = Text(root, "id");
		message.trackVersion = int.Parse(Text(root, "trackVersion") ?? "0");
		message.userName = Text(root, "userName") ?? string.Empty;
		message.product = Text(root, "product") ?? string.Empty;
		return message;
	}
	
	/// <summary>
	/// A field as text, whether the server sent it as a string or a number; null when missing.
	/// </summary>
	protected static string Text(JsonElement obj, string field)
	{
		JsonElement value;
		if (!obj.TryGetProperty(field, out value) || value.ValueKind == JsonValueKind.Null)
			return null;
		return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
	}
}
