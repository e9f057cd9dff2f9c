/*
 * A number type for large game values, stored as a double, with arithmetic and comparison
 * operators. It formats values by naming their scale through localization keys. NumberScale.List
 * holds the scales in ascending order. GetScale finds the largest scale not above the value.
 * ToString and ToShortString divide by that scale and append its localized name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct BigNum {
	/// <summary>
	/// All arithmetic runs on this double, so precision is about 15–17 significant digits, and
	/// overflow gives infinity rather than an exception.
	/// </summary>
	public double Value;

    public static BigNum Zero = new BigNum(0);
    public static BigNum Inf = new BigNum(Double.PositiveInfinity);

    public BigNum(double value) {
        this.Value = value;
    }
    public BigNum(int value) {
        this.Value = value;
    }

    /// <summary>
    /// Lets operators return plain double expressions. An int also converts, through double.
    /// </summary>
    public static implicit operator BigNum(double value) { return new BigNum(value); }

    public static BigNum operator +(BigNum n1, BigNum n2) { return n1.Value + n2.Value; }

	public static BigNum operator -(BigNum n1, BigNum n2) { return n1.Value - n2.Value; }

    public static BigNum operator -(BigNum n1) { return -n1.Value; }

	public static BigNum operator *(BigNum n1, BigNum n2) { return n1.Value * n2.Value; }

    public static BigNum operator /(BigNum n1, BigNum n2) { return n1.Value / n2.Value; }

    /// <summary>
    /// Here ^ raises to a power, not exclusive-or: 2 ^ 10 gives 1024.
    /// </summary>
    public static BigNum operator ^(BigNum n1, BigNum n2) { return Math.Pow(n1.Value, n2.Value); }

    public static bool operator <(BigNum n1, BigNum n2) {
        return n1.Value < n2.Value;
    }
    public static bool operator >(BigNum n1, BigNum n2) {
        return n1.Value > n2.Value;
    }
    public static bool operator <=(BigNum n1, BigNum n2) {
        return n1.Value <= n2.Value;
    }
    public static bool operator >=(BigNum n1, BigNum n2) {
        return n1.Value >= n2.Value;
    }
    /// <summary>
    /// This is plain double equality, so NaN never equals itself.
    /// </summary>
    public static bool operator ==(BigNum n1, BigNum n2) {
        return n1.Value == n2.Value;
    }
    public static bool operator !=(BigNum n1, BigNum n2) {
        return n1.Value != n2.Value;
    }

	public BigNum Round() { return Math.Round(this.Value); }
    public BigNum Floor() { return Math.Floor(this.Value); }

	public static BigNum Min(BigNum a, BigNum b) { return a < b ? a : b; }
	public static BigNum Max(BigNum a, BigNum b) { return a > b ? a : b; }

	/// <summary>
	/// Walks the ascending list and returns the index of the last Multiple not above Value, or -1
	/// for anything under a million, including negatives. For example, 2.5e9 passes 1e6 and 1e9,
	/// stops at 1e12 and returns 1.
	/// </summary>
	private int GetScale()
	{
		int index = -1;
		for (int i = 0; i < NumberScale.List.Count; i++) {
			if (Value < NumberScale.List[i].Multiple)
				break;
			index = i;
		}
		return index;
	}

	public override string ToString()
	{
        // Infinity is printed with double's own formatting instead of being divided by the last
        // scale.
        if (this == BigNum.Inf)
        {
            return Value.ToString();
        }

		int index = GetScale();
		if (index < 0)
			return FormatNumber(Value);
		
		var number = FormatNumber(Value / NumberScale.List[index].Multiple);

		string text;
		// The singular key is used only when the scaled value formats to exactly "1". So 1e6 gives
		// "1" with the singular name, while 1.5e6 gives "1.5" with the plural.
		if (number != "1") {
			text = I2.Loc.ScriptLocalization.Get(NumberScale.List[index].PluralNameKey);
		} else {
			text = I2.Loc.ScriptLocalization.Get(NumberScale.List[index].SingularNameKey);            
		}
		return number + " " + text;
	}

	public string ToShortString()
	{
        if (this == BigNum.Inf)
        {
            return Value.ToString();
        }

		int index = GetScale();
		if (index < 0)
			return FormatNumber(Value);
		
		var number = FormatNumber(Value / NumberScale.List[index].Multiple);

        // The short name is used whatever the count.
        var text = I2.Loc.ScriptLocalization.Get(NumberScale.List[index].ShortNameKey);        

		return number + " " + text;
	}

	/// <summary>
	/// Below 1000 it keeps up to two decimals, so 12.345 becomes 12.35. From 1000 up it rounds to a
	/// whole number with group separators, in the current culture. Scaled values stay under 1000
	/// except past the last scale: 2e66 shows as 2,000 with the last name.
	/// </summary>
	private string FormatNumber(double value)
	{        
		if (value < 1000) {            
			return value.ToString("0.##");
		} else {
            return value.ToString("#,##0");
		}
	}

	public override bool Equals(object other)
	{
		return other is BigNum && this == (BigNum) other;
	}

    public override int GetHashCode()
    {
        return this.Value.GetHashCode();
    }
}

public struct NumberScale {
    /// <summary>
    /// Must stay in ascending order of Multiple, because GetScale stops at the first entry larger
    /// than the value.
    /// </summary>
    public static List<NumberScale> List = new List<NumberScale> {
		new NumberScale("Million", 1e6),
		new NumberScale("Billion", 1e9),
		new NumberScale("Trillion", 1e12),
		new NumberScale("Quadrillion", 1e15),
		new NumberScale("Quintillion", 1e18),
		new NumberScale("Sextillion", 1e21),
		new NumberScale("Septillion", 1e24),
		new NumberScale("Octillion", 1e27),
		new NumberScale("Nonillion", 1e30),
		new NumberScale("Decillion", 1e33),
		new NumberScale("Undecillion", 1e36),
		new NumberScale("Duodecillion", 1e39),
		new NumberScale("Tredecillion", 1e42),
		new NumberScale("Quattuordecillion", 1e45),
		new NumberScale("Quindecillion", 1e48),
		new NumberScale("Sexdecillion", 1e51),
		new NumberScale("Septendecillion", 1e54),
		new NumberScale("Octodecillion", 1e57),
		new NumberScale("Novemdecillion", 1e60),
		new NumberScale("Vigintillion", 1e63)
	};

	public string Name;
	public double Multiple;
    public string ShortNameKey;
    public string SingularNameKey;
    public string PluralNameKey;

	/// <summary>
	/// The three localization keys come from the name. For example, "Million" gives
	/// ScaleMillionShort, ScaleMillionSingular and ScaleMillionPlural.
	/// </summary>
	public NumberScale(string name, double multiple) {
        this.Name = name;
        this.Multiple = multiple;
        this.ShortNameKey = "Scale" + name + "Short";
        this.SingularNameKey = "Scale" + name + "Singular";
        this.PluralNameKey = "Scale" + name + "Plural";
	}
}
