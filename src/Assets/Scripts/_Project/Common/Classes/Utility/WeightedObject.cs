/*
 * Pairs a string identifier with a float weight, both settable after construction, and formats
 * them as "identifier: weight" text.
 */
using UnityEngine;

public class WeightedObject : IWeightedObject
{
    public WeightedObject(string identifier, float weight)
    {
        Identifier = identifier;
        Weight = weight;
    }

    public string Identifier { get; set; }
    public float Weight { get; set; }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Identifier, Weight);
    }
}
