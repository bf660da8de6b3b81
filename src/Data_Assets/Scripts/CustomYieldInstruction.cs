using System.Collections;

/// <summary>
/// A coroutine iterator that yields null each step and ends once keepWaiting turns false.
/// </summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public object Current
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    ///   <para>Indicates if coroutine should be kept suspended.</para>
    /// </summary>
    public abstract bool keepWaiting { get; }

    public bool MoveNext()
    {
        // keepWaiting is evaluated again on every step.
        return this.keepWaiting;
    }

    public void Reset()
    {
    }
}
