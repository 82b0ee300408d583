namespace IxteMex.Api.V10Preview2.Editors
{
    using System;

    internal sealed partial class EditSessionWriter : IDisposable
    {
    }
}
