public enum BadgeThemeType
{
    Egypt,
    Horse,
    Farm,
    Roadster,
    Hero,
    Aquarium,
    Cowboy,
    Gang,
    Pirate,
    WeirdScience,
    None,
}
