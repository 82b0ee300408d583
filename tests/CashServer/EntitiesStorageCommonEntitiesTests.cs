using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using ServerEntity = Brarovo.CashServer.Data.ServerEntity;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IxteMex.Common.Core;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's local storage of customers and streets (internal, reached through its type),
    /// over a temporary SQLite file.
    /// </summary>
    public class EntitiesStorageCommonEntitiesTests : IDisposable
    {
        private static readonly Type StorageType = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.Data.EntitiesStorage", true);
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly IDisposable storage;
        private readonly IDeserializationContext context = Substitute.For<IDeserializationContext>();
        private readonly City city = new City { Id = Guid.NewGuid() };

        static EntitiesStorageCommonEntitiesTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public EntitiesStorageCommonEntitiesTests()
        {
            // A new database takes in the upload queue files of the home folder, if any.
            HomePathHelper.SetCustomGetAppDataPathHandler(() => root);
            HomePathHelper.InitHomePath(true);
            storage = (IDisposable)Activator.CreateInstance(StorageType, Flags, null,
                new object[] { root, null, Substitute.For<ISerializableConfigService>() }, null);
            Call("PrepareDatabase", false);
            context.TryGetById<ServerEntity, ServerEntity>(city.Id).Returns(city);
        }

        public void Dispose()
        {
            storage.Dispose();
            SQLiteConnection.ClearAllPools();
            HomePathHelper.SetCustomGetAppDataPathHandler(null);
            HomePathHelper.InitHomePath(false);
            Directory.Delete(root, true);
        }

        private object Call(string name, params object[] args) =>
            StorageType.GetMethods(Flags).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(storage, args);

        /// <summary>Saves through UpdateOrInsertCommonEntities; returns the local revision it reached.</summary>
        private int Save(int revision, IReadOnlyList<Customer> customers, IReadOnlyCollection<Street> streets, out CommonEntitiesSet saved)
        {
            var args = new object[] { customers, streets, Guid.NewGuid(), Guid.NewGuid(), revision, null, null };
            saved = (CommonEntitiesSet)Call("UpdateOrInsertCommonEntities", args);
            return (int)args[4];
        }

        [Fact]
        public void AStoredFrontEntityTypeNameResolvesToItsClass()
        {
            var type = StorageType.GetMethod("GetType", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);

            Assert.Equal(typeof(Brarovo.CashServer.Data.CafeSessions), type.Invoke(null, new object[] { typeof(Brarovo.CashServer.Data.CafeSessions).FullName }));
        }

        [Fact]
        public void ACustomerIsReadBackByIdWithItsAddressStreetAndPhone()
        {
            var street = new Street(Guid.NewGuid(), false, false, 1, Guid.NewGuid(), "Main street", city, null);
            var builder = new CustomerBuilder(Guid.NewGuid()) { Name = "Ann", Timestamp = 1, TimestampId = Guid.NewGuid() };
            builder.SetAddresses(new[] { new Address("Main street 1", null, "1", null, null, null, null, null, null, null, null, street.Id, null, true) });
            builder.SetPhones(new[] { new Phone("+100", true) });
            Save(0, new[] { (Customer)builder.ToCustomer() }, new[] { street }, out _);

            var cache = Activator.CreateInstance(StorageType.GetNestedType("LinkedListCache`1", BindingFlags.NonPublic).MakeGenericType(typeof(IStreetEntity)), 10);
            var customer = ((IReadOnlyList<ICustomerEntity>)Call("GetCustomersByIds", new[] { builder.Id, Guid.NewGuid() }, context, cache, true)).Single();

            Assert.Equal("Ann", customer.Name);
            Assert.Equal("+100", customer.Phones.Single().Number);
            Assert.Equal("Main street", customer.Addresses.Single().GetStreet().Name);
        }

        private ICustomerEntity ReadCustomer(Guid id)
        {
            var cache = Activator.CreateInstance(StorageType.GetNestedType("LinkedListCache`1", BindingFlags.NonPublic).MakeGenericType(typeof(IStreetEntity)), 10);
            return ((IReadOnlyList<ICustomerEntity>)Call("GetCustomersByIds", new[] { id }, context, cache, true)).Single();
        }

        private Guid SaveCustomerWithCounteragent(int revision, Counteragent counteragent)
        {
            var builder = new CustomerBuilder(Guid.NewGuid()) { Name = "Ann", Timestamp = 1, TimestampId = Guid.NewGuid(), Counteragent = counteragent };
            Save(revision, new[] { (Customer)builder.ToCustomer() }, new Street[0], out _);
            return builder.Id;
        }

        private static Counteragent NewCounteragent(string name, string financiallyResponsiblePerson) =>
            new Counteragent(name, "7700000000", null, null, null, null, null, null, null, null, null, null, null, financiallyResponsiblePerson);

        [Fact]
        public void ACounteragentIsReadBackWithItsFinanciallyResponsiblePerson()
        {
            var id = SaveCustomerWithCounteragent(0, NewCounteragent("Horns Ltd", "Smith"));

            Assert.Equal("Smith", ReadCustomer(id).Counteragent.FinanciallyResponsiblePerson);
        }

        [Fact]
        public void UpdatingACounteragentWritesOnlyTheGivenCustomersRow()
        {
            var first = SaveCustomerWithCounteragent(0, NewCounteragent("Horns Ltd", null));
            var second = SaveCustomerWithCounteragent(1, NewCounteragent("Hoofs Ltd", null));
            var update = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.LinqToDB.AdoNetHelpers.CustomerCounteragentHelpers", true)
                .GetMethod("Update", new[] { typeof(Counteragent), typeof(Guid), typeof(IDbCommand) });

            using (var connection = new SQLiteConnection($"Data Source={StorageType.BaseType.GetProperty("DatabaseFileFullPath", Flags).GetValue(storage)}; Version=3;"))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                Assert.Equal(1, update.Invoke(null, new object[] { NewCounteragent("Horns and Hoofs Ltd", null), first, command }));
            }

            Assert.Equal("Horns and Hoofs Ltd", ReadCustomer(first).Counteragent.Name);
            Assert.Equal("Hoofs Ltd", ReadCustomer(second).Counteragent.Name);
        }

        [Fact]
        public void AnOlderRevisionOfAStoredStreetIsNotWrittenANewerOneIsWithTheNextLocalRevision()
        {
            var id = Guid.NewGuid();
            var revision = Save(0, new Customer[0], new[] { new Street(id, false, false, 5, Guid.NewGuid(), "New", city, null) }, out _);

            revision = Save(revision, new Customer[0], new[] { new Street(id, false, false, 4, Guid.NewGuid(), "Old", city, null) }, out var saved);
            Assert.Empty(saved.Streets);
            Assert.Equal(1, revision);
            Assert.Equal("New", ((IReadOnlyList<IStreetEntity>)Call("GetStreetsByIds", new[] { id }, context)).Single().Name);

            Save(revision, new Customer[0], new[] { new Street(id, false, false, 6, Guid.NewGuid(), "Newer", city, null) }, out saved);
            Assert.Equal("Newer", ((IReadOnlyList<IStreetEntity>)Call("GetStreetsByLocalRevisionRange", 1, 2, context)).Single().Name);
        }
    }
}
