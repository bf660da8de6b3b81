public interface IWeightedObject
{
    float Weight { get; }
}
