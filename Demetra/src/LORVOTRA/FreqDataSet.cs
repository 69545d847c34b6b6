using CylaTec.Data;
namespace LORVOTRA
{
    /// <summary>
    /// Store a name and a frequency for a Dataset
    /// </summary>
    public struct FreqDataSet
    {
		/// <summary>
		/// In a default instance, Name and Data are null and Freq is zero. Copies of the struct
		/// share the same Data object.
		/// </summary>
		public string Name;
		public int Freq;
		public IDataSet Data;
	}
}
