using System;

namespace IxteMex.Api.V9.Editors {
    /// <summary>
    /// Запись изменений, сделанных в результате выполнения команды.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
    }
}
