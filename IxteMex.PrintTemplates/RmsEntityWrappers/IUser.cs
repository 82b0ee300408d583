namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>User (employee, client or supplier) as print templates see it.</summary>
    public interface IUser
    {
        string Name { get; }
        string Card { get; }
        string Code { get; }
        string RoleName { get; }
        bool IsEmployee { get; }
        bool IsSystem { get; }
        bool IsClient { get; }
        bool IsSupplier { get; }
        string FirstName { get; }
        string MiddleName { get; }
        string LastName { get; }
    }
}
