/*
 * Extension methods turn each MonikerField value into a column label and into the matching text of
 * a TSMoniker, so callers can show a moniker's Id, Name or Source by field; any other field value
 * throws ArgumentOutOfRangeException.
 */
using Nevron.UI.WinForm.Controls;
using TSProviders;
using PrileRix;

namespace NPrileRix {
    internal static class MonikerFieldHelper {
        public static string GetLabel(this MonikerField field) {
            switch (field) {
                case MonikerField.Id: return "Id";
                case MonikerField.Name: return "Name";
                case MonikerField.Source: return "Source";
                default: throw new System.ArgumentOutOfRangeException("field");
            }
        }

        /// <summary>
        /// Reads the field straight from the moniker; only the Source case replaces null.
        /// </summary>
        public static string GetText(this MonikerField field, CylaTec.TimeSeries.SimpleTS.Series.TSMoniker moniker) {
            switch (field) {
                case MonikerField.Id: return moniker.Id;
                case MonikerField.Name: return moniker.Name;
                // A moniker with no source is shown as coming from the user.
                case MonikerField.Source: return moniker.Source ?? "User";
                default: throw new System.ArgumentOutOfRangeException("field");
            }
        }
    }
}
