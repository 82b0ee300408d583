extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
namespace IxteMex.Api.V4.Data.Brd
{
    using System;

    /// <summary>
    ///     Адрес электронной почты клиента.
    /// </summary>
    [Serializable]
    internal sealed class Email : IEmail
    {

        public string Value { get; set; }

        public bool IsMain { get; set; }
    }
}
