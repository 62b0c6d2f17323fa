using System;
using UnityEngine;

/// <summary>
/// Writes amounts for the labels: below a million as they are, larger ones scaled with their name,
/// for example 1500000 gives "1.5 Million". MoneyManager derives from it, so every label shows the
/// same text.
/// </summary>
public class MoneyUnitHandler : MonoBehaviour
{
	static string[] unitNames = { "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion", "Decillion",
		"Undecillion", "Duodecillion", "Tredecillion", "Quattuordecillion", "Quindecillion", "Sexdecillion", "Septendecillion", "Octodecillion", "Novemdecillion", "Vigintillion" };

	public string GetStringForValue(double value)
	{
		return GetString(value, "0.00");
	}

	public string GetStringForValueNumbers(double value)
	{
		return GetString(value, "0");
	}

	public string GetStringForValueTemp(double value)
	{
		return GetString(value, "0");
	}

	public string GEtNumberNoDecimal(double value)
	{
		return GetString(value, "0");
	}

	// Amounts past the last name stay in Vigintillions.
	string GetString(double value, string smallFormat)
	{
		if (value < 1000000)
			return value.ToString(smallFormat);
		int unit = Math.Min((int)Math.Floor(Math.Log10(value) / 3) - 2, unitNames.Length - 1);
		return (value / Math.Pow(1000, unit + 2)).ToString("0.##") + " " + unitNames[unit];
	}
}
