public interface ICommand
{
    void Excute();
}
