using System;
using System.Collections.Generic;
using UnityEngine;

//Class for representing a sigmoid function: http://en.wikipedia.org/wiki/Sigmoid_function
//This implementation allows for scaling, offseting and rotating the sigmoid around the function's
//center of symmetry Cartesian coordinate (xOffset, yMin + yRange/2). Methods are included for adhering
//to a "Factory" pattern that allow for initializing a Sigmoid from a Dictionary object and then producing
//p values from x.
public class Sigmoid
{
    public const string Y_MIN_KEY    = "YMin";
    public const string Y_RANGE_KEY  = "YRange";
    public const string SLOPE_KEY    = "Slope";
    public const string X_OFFSET_KEY = "XOffset";

    public Sigmoid(float y_min, float y_range, float slope, float x_offset)
    {
        this.m_y_min    = y_min;
        this.m_y_range  = y_range;
        this.m_slope    = slope;
        this.m_x_offset = x_offset;
    }

    /// <summary>
    /// Throws KeyNotFoundException if any of the four keys is absent.
    /// </summary>
    public Sigmoid(Dictionary<String, float> dictionary)
    {
        this.m_y_min    = dictionary[Y_MIN_KEY];
        this.m_y_range  = dictionary[Y_RANGE_KEY];
        this.m_slope    = dictionary[SLOPE_KEY];
        this.m_x_offset = dictionary[X_OFFSET_KEY];
    }

    public float value(float x)
    {
        // A positive slope makes the curve fall from y_min + y_range to y_min. Example: y_min 0,
        // y_range 1, slope 1 and x = x_offset + ln 3 give 1/(3 + 1) = 0.25. A large exponent
        // overflows to infinity, giving y_min.
        return m_y_min + (m_y_range/(Mathf.Exp(m_slope*(x-m_x_offset)) + 1.0F));
    }

    private float m_y_min;
    private float m_y_range;
    private float m_slope;
    private float m_x_offset;
}
