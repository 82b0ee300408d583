using System;

namespace IxteMex.Api.Data.Menu
{
    [Serializable]
    public class Article
    {
    }
}
