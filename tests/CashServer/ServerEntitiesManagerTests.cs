using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's server entities (internal, reached through its type): a contract the cash
    /// server asks for by interface resolves to its stored class; a stored food value is loaded
    /// even when its product has no nutrition component rows.
    /// </summary>
    public class ServerEntitiesManagerTests
    {
        [Fact]
        public void TheCorporationContractResolvesToItsStoredClass()
        {
            var manager = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.EntitiesManager+ServerEntitiesManager", true);
            RuntimeHelpers.RunClassConstructor(manager.TypeHandle);
            var resolve = manager.BaseType.GetMethod("GetEntityType", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.Equal(typeof(Corporation), resolve.Invoke(null, new object[] { typeof(ICorporation) }));
        }

        [Fact]
        public void AFoodValueWhoseProductHasNoComponentRowsIsLoaded()
        {
            var rows = new DataTable();
            foreach (var column in new[] { "ProductId", "SizeId", "Fat", "Protein", "Carbohydrate", "Caloricity", "DepartmentIds" })
                rows.Columns.Add(column, column.EndsWith("Id") ? typeof(Guid) : column == "DepartmentIds" ? typeof(string) : typeof(decimal));
            var productId = Guid.NewGuid();
            rows.Rows.Add(productId, DBNull.Value, 0m, 0m, 0m, 250m, DBNull.Value);
            var command = Substitute.For<IDbCommand>();
            command.ExecuteReader().Returns(rows.CreateDataReader());
            var load = typeof(IEntitiesManager).Assembly
                .GetType("Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities.ServerEntitiesDataAccessor+ProductsDataAccessor+FoodValuesDataAccessor", true)
                .GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic);

            var values = (Dictionary<Guid, List<FoodValue>>)load.Invoke(null, new object[]
                { new Dictionary<Guid, List<FoodValueComponent>>(), command, Substitute.For<IDeserializationContext>() });

            Assert.Equal(250m, values[productId].Single().Caloricity);
        }
    }
}
