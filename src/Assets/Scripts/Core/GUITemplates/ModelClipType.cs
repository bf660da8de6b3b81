public enum ModelClipType
{
    DialyQuestPage,
    BadgeCollectionPage,
    BadgeThemeDialog,
}
