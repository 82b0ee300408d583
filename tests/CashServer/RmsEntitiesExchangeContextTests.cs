using System;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using NSubstitute;
using Xunit;
using AlcoholClass = Brarovo.CashServer.Data.Entities.CashServerEntities.AlcoholClass;
using AlcoholClassGroup = Brarovo.CashServer.Data.Entities.CashServerEntities.AlcoholClassGroup;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The entities a peer cash server sends are read one after another in one context, made as
    /// the exchange client makes it: references within the batch resolve, and a reference to an
    /// entity known nowhere is left uninitialized for the client's check.
    /// </summary>
    public class RmsEntitiesExchangeContextTests
    {
        [Fact]
        public void ABatchResolvesItsOwnReferencesAndLeavesUnknownOnesUninitialized()
        {
            EntitiesRegistry.RegisterClasses();
            CashServerEntityRegister.RegisterCashServerEntities();
            var service = (ISerializationService)Activator.CreateInstance(
                typeof(ISerializationService).Assembly.GetType("Brarovo.CashServer.Services.SerializationService", true), true);
            var group = new AlcoholClassGroup();
            string ClassOf(AlcoholClassGroup classGroup)
            {
                var alcoholClass = new AlcoholClass();
                typeof(AlcoholClass).GetProperty(nameof(AlcoholClass.AlcoholClassGroup)).SetValue(alcoholClass, classGroup);
                return service.ToXml(alcoholClass);
            }
            DeserializationContext ExchangeContext() => new DeserializationContext(Substitute.For<IEntitiesProvider>(), true, false);

            var batch = ExchangeContext();
            var first = service.FromXml<ServerEntity>(ClassOf(group), batch);
            var second = service.FromXml<ServerEntity>(service.ToXml(group), batch);
            var unknown = ExchangeContext();
            service.FromXml<ServerEntity>(ClassOf(new AlcoholClassGroup()), unknown);

            Assert.Same(second, ((AlcoholClass)first).AlcoholClassGroup);
            Assert.Empty(batch.UninitializedEntities);
            Assert.Single(unknown.UninitializedEntities);
        }
    }
}
