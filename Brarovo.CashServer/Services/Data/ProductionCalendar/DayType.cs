namespace Brarovo.CashServer.Services.Data.ProductionCalendar
{
    /// <summary>
    /// Kind of a day in the production calendar. Only named by an alias in the front's
    /// IModelFactory; no value is used yet.
    /// </summary>
    public enum DayType
    {
    }
}
