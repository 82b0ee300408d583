extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
namespace IxteMex.Api.V4.Data.Brd
{
    using System;

    /// <summary>
    ///     Телефон клиента.
    /// </summary>
    [Serializable]
    internal sealed class Phone : IPhone
    {

        public string Value { get; set; }

        public bool IsMain { get; set; }
    }
}
