/// <summary>
/// One offer as RequestSpecialOfferParseJSON reads it: its id and description text.
/// </summary>
public class SpecialOfferInfo {
	public string idSpecialOffer;
	public string description;
}
