/*
 * Serializable record pairing an id with a timer value and a cash price, printed joined by dashes.
 */
using System;


[Serializable]
public class BadgeTimerData
{
    // Constants -------------

    // Members ------------------
    public string id;
    public float timer;
    public int cash_price;
	
    // Methods ---------------
    public override string ToString()
    {
        return id + " - " + timer + " - " + cash_price;
    }
}
