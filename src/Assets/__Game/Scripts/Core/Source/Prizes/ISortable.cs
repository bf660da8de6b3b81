public interface ISortable
{
    string DisplayName { get; }
    string UniqueID { get; }
    int SortWeight { get; }
}
