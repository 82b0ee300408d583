namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// How long a service marked with <see cref="LifetimeScopeAttribute"/> lives.
    /// </summary>
    public enum LifetimeScope
    {
        /// <summary>As long as the application.</summary>
        Application
    }
}
