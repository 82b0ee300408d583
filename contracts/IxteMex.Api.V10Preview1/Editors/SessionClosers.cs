using System;

namespace IxteMex.Api.Editors
{
    [Serializable]
    public class SessionClosers
    {
    }
}
