/*
 * Treats a file path as the identifier of a data source. FileNameProperties carries the path and a
 * file-dialog filter for a property grid: URL is edited with a file picker and Filter is hidden.
 * The factory puts its own filter on every properties object it makes. The id conversions pass the
 * path through unchanged, except the label, which keeps only the file name.
 */
namespace TSProviders
{
  using System;
  using System.ComponentModel;       // For Browsable, DefaultValueAttribute, DescriptionAttribute, EditorAttribute
  using System.Drawing.Design;       // for UITypeEditor
  using System.IO;
  using System.Windows.Forms.Design; // for FileNameEditor

  public class FileNameProperties
  {
    protected string url;
    protected string filter;

    public FileNameProperties()
    {
    }
    public FileNameProperties(string url, string filter)
    {
      this.url = url;
      this.filter = filter;
    }

    /// <summary>
    /// The Editor attribute gives this property a file browse button in a property grid.
    /// </summary>
    [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
    public string URL
    {
      get { return url; }
      set { url = value; }
    }

    [Browsable(false)]
    public string Filter
    {
      get { return filter; }
      set { filter = value; }
    }
  }

  public class FileNameDataSourceFactory : IDataSourceFactory<String, FileNameProperties>
  {
    protected string filter;
    public FileNameDataSourceFactory(string filter)
    {
      this.filter = filter;
    }

    public FileNameProperties CreateProperties()
    {
      return new FileNameProperties(string.Empty, this.filter);
    }

    #region [IDataSourceFactory<string,FileNameProperties> Members]

    public string ToId(FileNameProperties properties)
    {
      // The filter is not part of the id; ToProperties restores it from this factory instead.
      return properties.URL;
    }

    public FileNameProperties ToProperties(string id)
    {
      return new FileNameProperties(id, this.filter);
    }

    /// <summary>
    /// Any string is accepted as an id, including null or empty text; no path check is made.
    /// </summary>
    public Boolean TryParse(String str, out string id)
    {
      id = str;
      return true;
    }

    public string ToString(string id)
    {
      return id;
    }

    public string ToLabel(string id)
    {
      // Example: "C:\data\sales.xls" is labelled "sales.xls".
      return Path.GetFileName(id);
    }
    #endregion
  }
}
