namespace CylaTec.Fmt
{
    /// <summary>
    /// DefaultModelFormatter: provide a generic way for formattting to Matrix data for a list of model sharing the same regression variables.
    /// </summary>
    public class DefaultModelFormatter  
    {
        /// <summary>
        /// Create a matrix dataobject.
        /// </summary>
        /// <param name="x">The regression variable values</param>
        public System.Windows.Forms.IDataObject CreateMatrix(IModelsFormatter formatter, double[] x)
        {       
            // Builds an n-by-m matrix: row i holds model i evaluated at each x, e.g. 2 models and
            // 3 x values give two rows of 3.
            MatrixInformation info = new MatrixInformation();
            info.X = x;
            int modelsCount = formatter.ModelsCount;
            string[] titles = new string[modelsCount];
            double[][] data = new double[modelsCount][];
            for (int i = 0; i < modelsCount; i++)
            {
                titles[i] = formatter.ModelName(i);
                data[i] = new double[x.Length];
                for (int l = 0; l < x.Length; l++)
                {
                    // Rows share the x order, so column l of every row is for x[l].
                    data[i][l] = formatter.Data(i, x[l]);
                }
            }
            info.Y = data;           
            info.Titles = titles;
            return new MatrixDataObject(info, DataObjectConfiguration.Default);
        }
    }
}
