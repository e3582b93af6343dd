using System.Globalization;

public static class ObjectExtensions
{
	/// <summary>
	/// The number in a decoded value, else the default
	/// </summary>
	public static int ToInt(this object value, int defaultValue)
	{
		double result;
		if (value != null && double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			return (int)result;
		return defaultValue;
	}
}
