// Stand-in for the ConsoliAds ad SDK: shows no ads, only answers the two store addresses it holds.
public class ConsoliAds {

	public static ConsoliAds Instance = new ConsoliAds ();

	public string rateUsURL = "https://play.google.com/store/apps/details?id=com.example.carchase";
	public string moreFunURL = "https://play.google.com/store/apps/developer?id=Example";

	public string RateUsURL () { return rateUsURL; }

	public string MoreFunURL () { return moreFunURL; }
}
