// The apps and pages that cross-promotion links to.
public enum AppType
{
	DogRacer,
	HorseFrenzy,
	CoinDozer,
	CoinDozerPro,
	CoinDozerHalloween,
	CoinDozerHalloweenPro,
	CoinDozerSeasons,
	CoinDozerSeasonsPro,
	CoinDozerWorldTour,
	CoinDozerWorldTourPro,
	CookieDozer,
	CookieDozerPro,
	CookieDozerThanksgiving,
	FrogToss,
	Paplinko,
	PrizeClaw,
	PrizeClawTwo,
	PrizeClawSeasons,
	Songz,
	Moviez,
	Slotz,
	TermsOfService,
	PrivacyPolicy
}
