/*
 * Moves time-series collections to and from plain text on a Windows Forms data object such as the
 * clipboard. Read takes the Text format and parses it with the base class's ReadTxt; Write renders
 * a collection through the base class's TextWriter overload and returns the text.
 */
using System.IO;


using CylaTec.Data;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Windows.Forms;

namespace CylaTec.Fmt
{
    public class TSCollectionTxtFormatter : BaseTSCollectionTxtFormatter , ITSCollectionFormatter
    {
      public TSCollectionTxtFormatter()
      {
      }

      #region ITSCollectionFormatter Members

      /// <summary>
      /// No read options exist, so this returns null and ignores any value that is assigned.
      /// </summary>
      public object ReadProperties
      {
        get
        {
          return null;
        }
        set
        {
        }
      }

      public object WriteProperties
      {
        get
        {
          return null;
        }
        set
        {
        }
      }

      public string Name
      {
        get
        {
          return g_name;
        }
      }

      public string Format
      {
        get
        {
          return DataFormats.Text;
        }
      }

      private static string g_name = "Txt";
      /// <summary>
      /// Returns null when the data object has no Text format or when that entry is not a string,
      /// so callers must test for null.
      /// </summary>
      public TSCollectionInformation Read(System.Windows.Forms.IDataObject data)
      {
        if (!data.GetDataPresent(System.Windows.Forms.DataFormats.Text))
        {
          return null;
        }
        string txtdata = data.GetData(System.Windows.Forms.DataFormats.Text) as string;
        if (txtdata == null)
        {
          return null;
        }
        return ReadTxt(txtdata);
      }

      public object Write(TSCollectionInformation tscollection)
      {
        // An empty collection gives "" without calling the base writer.
        if (tscollection.Items.Count == 0)
        {
          return "";
        }
        StringWriter sw = new StringWriter();
        Write(tscollection, sw);
        return sw.ToString();
      }

      #endregion
    }
}
