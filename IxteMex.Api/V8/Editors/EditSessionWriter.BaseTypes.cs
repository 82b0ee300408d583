namespace IxteMex.Api.V8.Editors {

    using System;

    sealed partial class EditSessionWriter : IDisposable {
    }
}
