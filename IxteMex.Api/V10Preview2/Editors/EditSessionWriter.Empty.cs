extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    using System;

    internal sealed partial class EditSessionWriter : IDisposable
    {
    }
}
