/*
 * Holds a seasonal ARIMA specification whose setters cap the orders: P and Q at 3, D at 2, and BP,
 * BD and BQ at 1. A value above its cap throws TramoSeatsException; only the upper bound is
 * checked here. The parameterless and frequency constructors start from Airline, with the
 * parameterless one using frequency 0.
 */
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	public class ArimaSpec : SArimaStochasticComponent
	{
		public ArimaSpec() : base()
		{
			Airline(0);
		}
		
		public ArimaSpec(int freq) : base()
		{
			Airline(freq);
		}

		public ArimaSpec(ArimaSpec spec) : base(spec)
		{
		}

		public ArimaSpec(SArimaStochasticComponent spec) : base(spec)
		{
		}
		
		/// <summary>
		/// True once any of Phi, Theta, BPhi or BTheta differs from its default according to
		/// Parameter.IsDefault.
		/// </summary>
		public bool HasParameters { get { return !Parameter.IsDefault(Phi) || !Parameter.IsDefault(Theta) || !Parameter.IsDefault(BPhi) || !Parameter.IsDefault(BTheta); } }		
		
		new public int P
		{
			get { return base.P; }
			set 
			{ 
				if (value > 3) 
					throw new TramoSeatsException("P must be <= 3");
				base.P = value;
			}
		}
		
		new public int D
		{
			get { return base.D; }
			set 
			{ 
				if (value > 2) 
					throw new TramoSeatsException("D must be <= 2");
				base.D = value;
			}
		}
		
		new public int Q
		{
			get { return base.Q; }
			set 
			{ 
				if (value > 3) 
					throw new TramoSeatsException("Q must be <= 3");
				base.Q = value;
			}
		}
		
		new public int BP
		{
			get { return base.BP; }
			set 
			{ 
				if (value > 1) 
					throw new TramoSeatsException("BP must be <= 1");
				base.BP = value;
			}
		}
		
		new public int BD
		{
			get { return base.BD; }
			set 
			{ 
				if (value > 1) 
					throw new TramoSeatsException("BD must be <= 1");
				base.BD = value;
			}
		}
		
		new public int BQ
		{
			get { return base.BQ; }
			set 
			{ 
				if (value > 1) 
					throw new TramoSeatsException("BQ must be <= 1");
				base.BQ = value;
			}
		}
		
		/// <summary>
		/// Returns an ArimaSpec, so a clone keeps the capped setters.
		/// </summary>
		public override object Clone() { return new ArimaSpec(this); }
	}
}
