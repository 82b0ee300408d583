using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// TerminalsGroup as plug-in API V4 shows it.
    /// </summary>
    public interface ITerminalsGroup : IEntity
    {
        string Name { get; }
        bool ServicePrintOvaldeNexit { get; }
        int MaxCourseNumber { get; }
    }
}
