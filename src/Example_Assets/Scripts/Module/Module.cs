/*
 * Adds two independent on/off stages, initialization and actuation, on top of the singleton base.
 * Each public call runs its protected hook only when its flag actually changes, so repeated calls
 * do nothing. The flag is set after the hook returns, so a hook that throws leaves it unchanged.
 */
using System.Reflection;
using UnityEngine;

public class Module<T> : MSingletonMonoBehaviour<T> where T : Module<T>
{
    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        if (IsInitialized)
        {
            return;
        }
        AttemptToInitialize();
        IsInitialized = true;
    }

    protected virtual void AttemptToInitialize()
    {

    }

    public void Teardown()
    {
        if (!IsInitialized)
        {
            return;
        }
        AttemptToTeardown();
        IsInitialized = false;
    }

    protected virtual void AttemptToTeardown()
    {

    }

    public bool IsActuated { get; private set; }

    public void Actuate()
    {
        if (IsActuated)
        {
            return;
        }
        AttemptToActuate();
        IsActuated = true;
    }

    protected virtual void AttemptToActuate()
    {

    }

    public void Deactuate()
    {
        if (!IsActuated)
        {
            return;
        }
        AttemptToDeactuate();
        IsActuated = false;
    }

    protected virtual void AttemptToDeactuate()
    {

    }

}
