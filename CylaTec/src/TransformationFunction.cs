namespace CylaTec
{
	/// <summary>
	/// Transformation applied to a series before its modelling.
	/// </summary>
	public enum TransformationFunction
	{
		None,
		Log,
		Auto,
		BoxCox,
		Logistic,
		Sqrt
	}
}
