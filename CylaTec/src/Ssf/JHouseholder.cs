using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Row-wise Householder reduction under a signature: columns before ISsf count positive, later
	/// ones negative, giving hyperbolic reflections.
	/// </summary>
	class JHouseholder
	{
		public bool Triangularize(Matrix m, int ISsf, int maxRow)
		{
			int nr = m.RowsCount; // dimensions of m
			int nc = m.ColumnsCount;
			
			int dim = nr < nc ? nr : nc;
			if (dim > maxRow) dim = maxRow;
			// When columns limit the size, the last row needs no reflection because nothing lies
			// right of its diagonal.
			if (dim == nc) --dim;
			double [] V = new double[nc]; // buffer for one column
			for (int iC = 0; iC < dim; ++iC)
			{
				double SSQ1 = 0; // sum of sqauared elements in the same column
				double SSQ2 = 0; // sum of squared elements in this row in this and following columns
				for (int iCLeft = iC + 1; iCLeft < nc; iCLeft++)
				{
					double elem = m[iC, iCLeft];
					if (iCLeft < ISsf) SSQ1 += elem * elem;
					else SSQ1 -= elem * elem;
					SSQ2 += elem * elem;
					V[iCLeft] = elem;
				}
				// A row with nothing to annihilate is skipped; this also avoids dividing by a
				// near-zero norm.
				if (SSQ2 <= m_eps) continue;
				
				double diag = m[iC, iC];
				double ssq = SSQ1 + diag * diag;
				// A non-positive signed norm means no hyperbolic reflection exists, and the whole
				// reduction fails.
				if (ssq <= 0) return false;
				double sq = System.Math.Sqrt(ssq);
				if (diag < 0) V[iC] = diag - sq;
				else V[iC] = -SSQ1 / (diag + sq);
				m[iC, iC] = sq;
				for (int i = iC + 1; i < nc; i++) m[iC, i] = 0;
				double TwoOverV2 = 2 / (SSQ1 + V[iC] * V[iC]);
				for (int iRDown = iC + 1; iRDown < nr; iRDown++)
				{
					double s = 0;
					for (int jC = iC; jC < nc; jC++)
					{
						if (V[jC] == 0) continue;
						double elem = m[iRDown, jC];
						if (jC < ISsf) s += elem * V[jC];
						else s -= elem * V[jC];
					}
					s *= TwoOverV2;
					for (int i = iC; i < nc; i++)
					{
						if (V[i] == 0) continue;
						m[iRDown, i] -= s * V[i];
					}
				}
			}
			return true;
		}

		private double m_eps = 1e-15;
	}
}
