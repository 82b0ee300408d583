using System;

namespace IxteMex.Api.Data.Cheques
{
    /// <summary>
    /// What a plug-in adds to a cash cheque when it is printed.
    /// </summary>
    [Serializable]
    public sealed class CashCheque
    {
    }
}
