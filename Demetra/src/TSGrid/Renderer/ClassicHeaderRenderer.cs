/*
 * Supplies one shared header view with centered text; the private constructor makes Instance the
 * only instance.
 */
namespace TSGrid.Renderer
{
    public class ClassicHeaderRenderer:SourceGrid.Cells.Views.Header
    {
        
        private ClassicHeaderRenderer()
        {
            this.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        public static readonly ClassicHeaderRenderer Instance = new ClassicHeaderRenderer();
    }
}
