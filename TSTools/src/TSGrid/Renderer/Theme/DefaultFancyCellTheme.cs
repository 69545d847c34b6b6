/*
 * Supplies three solid cell backgrounds (white by default, a tinted one for hovering and a light
 * grey one for odd years), each built once in the constructor. A shared Instance serves callers,
 * while the protected constructor and virtual properties let subclasses swap colours.
 */
using DevAge.Drawing.VisualElements;
using System.Drawing;

namespace TSGrid.Renderer.Theme
{
    public class DefaultFancyCellTheme : IFancyCellTheme
    {
        public static readonly DefaultFancyCellTheme Instance = new DefaultFancyCellTheme();

        protected readonly BackgroundSolid _default;
        protected readonly BackgroundSolid _hovered;
        protected readonly BackgroundSolid _oddYear;

        /// <summary>
        /// The properties return these same objects on every read, so every caller shares them.
        /// </summary>
        protected DefaultFancyCellTheme()
        {
            _default = new BackgroundSolid(Color.White);
            _hovered = new BackgroundSolid(Color.FromArgb(255, 242, 194));
            _oddYear = new BackgroundSolid(Color.FromArgb(240, 240, 240));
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
    }
}
