public interface ISequenceCommand
{
    bool IsDone { get; }
    void Excute();
}
