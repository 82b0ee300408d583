namespace Brarovo.Data
{
    /// <summary>
    /// Server-side working hours of a store; named in the store service's result whitelist.
    /// </summary>
    public class WorkingTime
    {
    }
}
