using System.Collections.Generic;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>One card kind a multi-card handler waits for, and whether the swipe must give it.</summary>
    public sealed class SubCardHandlerInfo
    {
        public SubCardHandlerInfo(string cardType, bool mandatory)
        {
            CardType = cardType;
            Mandatory = mandatory;
        }

        public string CardType { get; }

        public bool Mandatory { get; }

        /// <summary>A list written as <c>{ { "discount", false }, "general" }</c>: a kind written alone is mandatory.</summary>
        public sealed class List : List<SubCardHandlerInfo>
        {
            public void Add(string cardType, bool mandatory = true) => Add(new SubCardHandlerInfo(cardType, mandatory));
        }
    }
}
