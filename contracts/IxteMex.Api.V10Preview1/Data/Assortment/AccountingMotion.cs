using System;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public class AccountingMotion
    {
    }
}
