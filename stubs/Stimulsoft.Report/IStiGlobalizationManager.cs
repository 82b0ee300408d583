// Stand-in for Stimulsoft.Report.IStiGlobalizationManager: gives a report localized values by name.
namespace Stimulsoft.Report
{
    public interface IStiGlobalizationManager
    {
        string GetString(string propertyName);

        object GetObject(string propertyName);
    }
}
