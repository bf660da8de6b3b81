using System;

public sealed class WaitUntil : CustomYieldInstruction
{
    private Func<bool> m_Predicate;

    /// <summary>
    ///   <para>Suspends the coroutine until the supplied delegate evaluates to true.</para>
    /// </summary>
    /// <param name="predicate">The supplied delegate, that is called until it returns true.</param>
    public WaitUntil(Func<bool> predicate)
    {
        this.m_Predicate = predicate;
    }

    public override bool keepWaiting
    {
        get
        {
            // The result is negated, so waiting continues while the predicate returns false. It is
            // called once per MoveNext.
            return !this.m_Predicate();
        }
    }
}
