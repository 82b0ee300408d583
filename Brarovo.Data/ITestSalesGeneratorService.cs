namespace Brarovo.Data
{
    /// <summary>
    /// Client of the server's test sales generator; the server exposes no remote methods to it.
    /// </summary>
    public interface ITestSalesGeneratorService
    {
    }
}
