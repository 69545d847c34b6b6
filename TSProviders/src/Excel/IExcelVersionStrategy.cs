/*
 * Contract for Excel format strategies: a name, an availability flag, file matching and connection
 * string building.
 */
using System.IO;

namespace TSProviders.Excel {
    public interface IExcelVersionStrategy {
        string Name { get; }

        bool Enabled { get; }

        bool CanHandle(FileInfo file);

        string GetConnString(FileInfo file);
    }
}
