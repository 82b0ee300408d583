using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// CheckSplitResultDto: class of plug-in API V6.
    /// </summary>
    [Serializable]
    public sealed class CheckSplitResultDto
    {

    }
}
