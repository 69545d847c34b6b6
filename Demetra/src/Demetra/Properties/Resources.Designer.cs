namespace Demetra.Properties
{
    /// <summary>
    /// Strongly typed access to the resources of resx/Demetra.Properties.Resources.resx: the
    /// images of commands and browsers (blank placeholders) and the help text of the wizard steps.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Demetra.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap add { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("add", Culture); } }
        internal static global::System.Drawing.Bitmap application_double { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("application_double", Culture); } }
        internal static global::System.Drawing.Bitmap application_osx { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("application_osx", Culture); } }
        internal static global::System.Drawing.Bitmap application_tile_horizontal { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("application_tile_horizontal", Culture); } }
        internal static global::System.Drawing.Bitmap application_tile_vertical { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("application_tile_vertical", Culture); } }
        internal static global::System.Drawing.Bitmap blog_blue { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("blog_blue", Culture); } }
        internal static global::System.Drawing.Bitmap blog_yellow { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("blog_yellow", Culture); } }
        internal static global::System.Drawing.Bitmap chain_small { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("chain_small", Culture); } }
        internal static global::System.Drawing.Bitmap chart_curve { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("chart_curve", Culture); } }
        internal static global::System.Drawing.Bitmap chart_line { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("chart_line", Culture); } }
        internal static global::System.Drawing.Bitmap cog { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("cog", Culture); } }
        internal static global::System.Drawing.Bitmap cross { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("cross", Culture); } }
        internal static global::System.Drawing.Bitmap database_add { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("database_add", Culture); } }
        internal static global::System.Drawing.Bitmap database_delete { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("database_delete", Culture); } }
        internal static global::System.Drawing.Bitmap delete { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete", Culture); } }
        internal static global::System.Drawing.Bitmap disk_black { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("disk_black", Culture); } }
        internal static global::System.Drawing.Bitmap disks_black { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("disks_black", Culture); } }
        internal static global::System.Drawing.Bitmap File_New { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("File_New", Culture); } }
        internal static global::System.Drawing.Bitmap File_Open { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("File_Open", Culture); } }
        internal static global::System.Drawing.Bitmap flask { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("flask", Culture); } }
        internal static global::System.Drawing.Bitmap flasks { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("flasks", Culture); } }
        internal static global::System.Drawing.Bitmap gear { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("gear", Culture); } }
        internal static global::System.Drawing.Bitmap node_select { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("node_select", Culture); } }
        internal static global::System.Drawing.Bitmap page_white_code { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("page_white_code", Culture); } }
        internal static global::System.Drawing.Bitmap star { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("star", Culture); } }
        internal static global::System.Drawing.Bitmap star_empty { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("star_empty", Culture); } }
        internal static global::System.Drawing.Bitmap tab { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("tab", Culture); } }
        internal static global::System.Drawing.Bitmap table { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table", Culture); } }
        internal static global::System.Drawing.Bitmap table_add { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table_add", Culture); } }
        internal static global::System.Drawing.Bitmap table_delete { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("table_delete", Culture); } }
        internal static global::System.Drawing.Bitmap wand { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("wand", Culture); } }
        internal static global::System.Drawing.Bitmap wooden_box_label { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("wooden_box_label", Culture); } }
        internal static global::System.Drawing.Bitmap wrench { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("wrench", Culture); } }

        internal static string AnalysisWizard_1 { get { return ResourceManager.GetString("AnalysisWizard_1", Culture); } }
        internal static string AnalysisWizard_2 { get { return ResourceManager.GetString("AnalysisWizard_2", Culture); } }
        internal static string AnalysisWizard_3 { get { return ResourceManager.GetString("AnalysisWizard_3", Culture); } }
        internal static string AnalysisWizard_4 { get { return ResourceManager.GetString("AnalysisWizard_4", Culture); } }
        internal static string MAnalysisWizard_1 { get { return ResourceManager.GetString("MAnalysisWizard_1", Culture); } }
        internal static string MAnalysisWizard_4 { get { return ResourceManager.GetString("MAnalysisWizard_4", Culture); } }
        internal static string MAnalysisWizard_5 { get { return ResourceManager.GetString("MAnalysisWizard_5", Culture); } }
    }
}
