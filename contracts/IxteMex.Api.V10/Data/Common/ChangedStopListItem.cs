using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class ChangedStopListItem
    {
    }
}
