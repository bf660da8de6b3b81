public enum OfferPackType
{
	None,
	SkillPack,
	WelcomePack,
}
