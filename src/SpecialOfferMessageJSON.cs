/*
 * A parsed special-offer reply. ToString appends "; offer id = description" for each offer after
 * the base text.
 */
using System.Collections.Generic;

public class SpecialOfferMessageJSON : MessageJSON {
	public List<SpecialOfferInfo> listSpecialOffers = new List<SpecialOfferInfo>();
	
	public override string ToString() {
		string offers = base.ToString();
		foreach(SpecialOfferInfo offer in listSpecialOffers)
			offers += "; offer " + offer.idSpecialOffer + " = " + offer.description;
		return offers;
	}
}
