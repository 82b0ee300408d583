namespace Brarovo.Framework.Common
{
    /// <summary>The log factory of the process, for code that cannot take one by injection.</summary>
    public static class LogFactory
    {
        public static ILogFactory Instance { get; } = new LogFactoryInternal();
    }
}
