/*
 * Holds one lookup entry: the data ID, model name and optional icon name that BoostBase.init
 * copies.
 */
using UnityEngine;

public class BoostDataMapping
{
    public string dataID;
    public string modelName;
    public string iconName;

    public BoostDataMapping(string dataID, string modelName, string iconName = null)
    {
        this.dataID = dataID;
        this.modelName = modelName;
        this.iconName = iconName;
    }
}
