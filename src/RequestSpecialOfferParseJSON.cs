/*
 * Parses a special-offer reply: the shared fields, then an id and a description for each element
 * of an optional "offers" array, kept in order.
 */
using System.Text.Json;

public class RequestSpecialOfferParseJSON : ParseJSON
{
	protected override MessageJSON Read(JsonElement root)
	{
		SpecialOfferMessageJSON message = (SpecialOfferMessageJSON)Fill(new SpecialOfferMessageJSON(), root);
		JsonElement offers;
		if (root.TryGetProperty("offers", out offers))
		{
			// A missing id or description is stored as null.
			foreach (JsonElement o in offers.EnumerateArray())
			{
				SpecialOfferInfo info = new SpecialOfferInfo();
				info.idSpecialOffer = Text(o, "idSpecialOffer");
				info.description = Text(o, "description");
				message.listSpecialOffers.Add(info);
			}
		}
		return message;
	}
}
