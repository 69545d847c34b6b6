using System;

namespace CylaTec.TimeSeries
{
	/// <summary>
	/// An object that carries metadata.
	/// </summary>
	public interface IDocumented
	{
		MetaData MetaData { get; }
	}
}
