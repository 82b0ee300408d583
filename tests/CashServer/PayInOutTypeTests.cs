using System;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Xunit;
using ServerPayInOutType = Brarovo.CashServer.Data.PayInOutType;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A pay-in/out type that the office server sends without an account is shown in the front
    /// and, with no chief account, counts as a fiscal pay-out.
    /// </summary>
    public class PayInOutTypeTests
    {
        static PayInOutTypeTests() => EntitiesRegistry.RegisterClasses();

        [Fact]
        public void TypeWithoutAccountIsShownAndIsAFiscalPayOut()
        {
#pragma warning disable 618
            var source = new Brarovo.Data.PayInOutType(Guid.NewGuid(), new LocalizableValue("Tips"), null,
                CounteragentType.NONE, TransactionType.PAYOUT, null, null) { HideInFront = false };
#pragma warning restore 618

            var type = new ServerPayInOutType();
            type.ConvertFrom(source, new DeserializationContext());

            Assert.False(type.IsHidden);
            Assert.True(type.IsFiscalPayOut);
        }
    }
}
