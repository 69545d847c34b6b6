using System.Linq;

namespace TSSAdvancedUI
{
	/// <summary>
	/// One group of a stability chart: its name, its values, their average (missing values
	/// left out) and the smoothed values drawn over them (may be null).
	/// </summary>
	public class StabilityViewItem
	{
		public StabilityViewItem(string name, double[] data, double[] sdata)
		{
			Name = name;
			Data = data;
			SmoothedData = sdata;
			if (data != null)
			{
				double[] valid = data.Where(d => !double.IsNaN(d)).ToArray();
				Average = valid.Length == 0 ? double.NaN : valid.Average();
			}
			else
				Average = double.NaN;
		}

		public string Name { get; private set; }
		public double[] Data { get; private set; }
		public double[] SmoothedData { get; private set; }
		public double Average { get; private set; }
	}
}
