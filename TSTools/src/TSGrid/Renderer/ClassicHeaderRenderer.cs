/*
 * Shared header cell view with text centred in both directions; the private constructor makes
 * Instance the only copy.
 */
using System.Drawing;

namespace TSGrid.Renderer
{
    public class ClassicHeaderRenderer : SourceGrid.Cells.Views.Header
    {
        private ClassicHeaderRenderer() : base()
        {
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        public static readonly ClassicHeaderRenderer Instance = new ClassicHeaderRenderer();
    }
}
