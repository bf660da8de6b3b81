/*
 * Wraps a Unity Color so it can be sorted through IComparable, ordering only by the red channel.
 */
using System;

using UnityEngine;
public class ComparableColor : IComparable {
	private Color m_color;
	
	public ComparableColor(Color color) {
		m_color = color;
	}
	
	public Color Color {
		get { return m_color; }
		set { m_color = value; }
	}
	
	/// <summary>
	/// Null sorts first because any instance compares greater. Colors with equal red compare as 0
	/// whatever their green, blue or alpha, and any other type throws ArgumentException.
	/// </summary>
	public int CompareTo(object obj) {
		if(obj == null) return 1;
			
		ComparableColor otherTemperature = obj as ComparableColor;

		if (otherTemperature != null)
		{
			Color thisColor = this.Color;
			return (thisColor.r.CompareTo(otherTemperature.Color.r));
		}
		throw new ArgumentException("Object is not a ComparableColor");
	}
}
