namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Raised when an update of the server entities from RMS has been applied.
    /// </summary>
    public delegate void EntitiesUpdateFinished();
}
