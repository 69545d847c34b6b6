/*
 * Turns the file paths held by a dropped or pasted data object into FileInfo objects, one per
 * path, created lazily.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace PrileRix
{
    public static class IDataObjectHelper
    {
        public static IEnumerable<FileInfo> GetFiles(this IDataObject data)
        {
            return ((string[])data.GetData(DataFormats.FileDrop)).Select(o => new FileInfo(o));
        }
    }
}
