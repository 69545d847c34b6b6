using System;
using CylaTec.Maths.RealFunctions;

namespace CylaTec.SArima.Estimation
{
	/// <summary>
	/// Builds the parametric mapper of a SArima model
	/// </summary>
	public class SArimaMapperBuilder : IMapperBuilder<SArimaModel>
	{
		public SArimaMapperBuilder()
		{
		}

		public IParametricMapper<SArimaModel> Build(SArimaModel t)
		{
			return new SArimaMapper(t.Specification);
		}
	}
}
