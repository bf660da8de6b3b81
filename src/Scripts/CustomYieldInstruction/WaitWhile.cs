using System;

public sealed class WaitWhile : CustomYieldInstruction
{
    private Func<bool> m_Predicate;

    /// <summary>
    ///   <para>Suspends the coroutine execution until the supplied delegate evaluates to false.</para>
    /// </summary>
    /// <param name="predicate">The supplied delegate that is called until it will return false.</param>
    public WaitWhile(Func<bool> predicate)
    {
        this.m_Predicate = predicate;
    }

    public override bool keepWaiting
    {
        get
        {
            // Waiting continues while the predicate returns true and ends the first time it
            // returns false.
            return this.m_Predicate();
        }
    }
}
