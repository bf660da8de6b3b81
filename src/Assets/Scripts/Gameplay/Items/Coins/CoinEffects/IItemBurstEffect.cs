using System.Collections;

public interface IItemBurstEffect
{
    IEnumerator burst_spawn_coroutine();
}
