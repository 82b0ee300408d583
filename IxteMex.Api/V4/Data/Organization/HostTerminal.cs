extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;

    /// <summary>
    ///     Терминал, на котором запущен плагин. Строится заново при каждом запросе, без идентификатора.
    /// </summary>
    [Serializable]
    internal sealed class HostTerminal : IHostTerminal
    {
        public Guid Id { get; set; }

        public bool SingleInstancePluginsCompatible { get; set; }
    }
}
