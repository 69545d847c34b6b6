/*
 * Supplies solid cell backgrounds: white by default, pale yellow when hovered, and light grey for
 * odd years. The three backgrounds are built once in the protected constructor and shared through
 * Instance. Subclasses can override the virtual properties to change any of them.
 */
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace TSGrid.Renderer.Theme
{
	public class DefaultFancyCellTheme : IFancyCellTheme
	{
		protected readonly BackgroundSolid _default;
		protected readonly BackgroundSolid _hovered;
		protected readonly BackgroundSolid _oddYear;

		protected DefaultFancyCellTheme()
		{
            _default = new BackgroundSolid(System.Drawing.Color.White);
            _hovered = new BackgroundSolid(System.Drawing.Color.FromArgb(255, 242, 194));
			_oddYear = new BackgroundSolid(System.Drawing.Color.FromArgb(240, 240, 240));
		}

        #region IFancyCellTheme Members

        public virtual BackgroundSolid DefaultBackground
		{
			get { return _default; }
		}

		public virtual BackgroundSolid HoveredBackground
		{
			get { return _hovered; }
		}

		public virtual BackgroundSolid OddYearBackground
		{
			get { return _oddYear; }
		}

		#endregion

		#region Static

		public static readonly DefaultFancyCellTheme Instance = new DefaultFancyCellTheme();

		#endregion
	}
}
