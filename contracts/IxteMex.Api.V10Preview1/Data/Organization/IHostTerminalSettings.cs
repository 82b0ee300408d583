using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    public interface IHostTerminalSettings
    {
        bool IsMainTerminal { get; }
        CultureInfo Culture { get; }
        CultureInfo UICulture { get; }
    }
}
