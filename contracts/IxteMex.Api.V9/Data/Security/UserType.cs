namespace IxteMex.Api.Data.Security
{
    /// <summary>Flags: V9's converter maps each server flag (BACK_OFFICE, FRONT, API) on its own and combines them.</summary>
    [System.Flags]
    public enum UserType
    {
        None = 0,
        Employee = 1,
        Guest = 2,
        Admin = 4,
        BackOffice = 8,
        Front = 16,
        Api = 32
    }
}
