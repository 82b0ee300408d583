using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    public interface IHostTerminalSettings
    {
        CultureInfo Culture { get; }
        bool IsMainTerminal { get; }
        CultureInfo UICulture { get; }
    }
}
