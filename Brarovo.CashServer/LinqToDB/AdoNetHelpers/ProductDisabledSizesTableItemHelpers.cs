// ReSharper disable All
#pragma warning disable IDE0005
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	// This code is generated using AdoNetHelpersGeneratorTT, all manual changes will be lost!
	// To modify: ProductDisabledSizesTableItem.cs
	[System.CodeDom.Compiler.GeneratedCode("dotnet-t4-project-item", "1.0")]
	
	internal static class ProductDisabledSizesTableItemHelpers
	{
		
		public const string TableName = "ProductsDisabledSizes";

		public const string PkIndexName = "PK_ProductsDisabledSizes";

		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
		    get
		    {
		        if (columnIndices == null) { throw new InvalidOperationException($"Column indices for {nameof(ProductDisabledSizesTableItem)} haven't been initialized yet."); }
		        return columnIndices; 
		    }
		}

		internal static void EnsureColumnIndices(IDataRecord record)
		{
		    if (columnIndices != null) { return; }
		    columnIndices = new ColumnIndicesContainer(record);
		}

        public static ProductDisabledSizesTableItem Read(IDataRecord record)
        {
            if (record == null) { throw new ArgumentNullException(nameof(record)); }
            var res = new ProductDisabledSizesTableItem
            {
				ProductId = record.GetGuid(ColumnIndices.ProductId),
				SizeId = record.GetGuid(ColumnIndices.SizeId)
			};
            return res;
        }

        internal class ColumnIndicesContainer
        {
            public readonly int ProductId;
			public readonly int SizeId;

            public ColumnIndicesContainer(IDataRecord record)
            {
				ProductId = record.GetOrdinal("ProductId");
				SizeId = record.GetOrdinal("SizeId");
            }
        }

        public static IReadOnlyList<ProductDisabledSizesTableItem> ReadAll(System.Data.IDbConnection connection)
        {
            if (connection == null) { throw new ArgumentNullException(nameof(connection)); }
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }
        
        public static IReadOnlyList<ProductDisabledSizesTableItem> ReadAll(System.Data.IDbCommand command)
        {
            if (command == null) { throw new ArgumentNullException(nameof(command)); }

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [ProductsDisabledSizes]";

            var res = new List<ProductDisabledSizesTableItem>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    res.Add(Read(reader));
                }
            }

            return res;
        }
        
        public static int Insert(ProductDisabledSizesTableItem productDisabledSizesTableItem, Guid productId, IDbCommand command)
        {
            if (productDisabledSizesTableItem == null) { throw new ArgumentNullException(nameof(productDisabledSizesTableItem)); }
            if (command == null) { throw new ArgumentNullException(nameof(command)); }

            command.CommandText = "INSERT INTO [ProductsDisabledSizes] ([ProductId], [SizeId]) VALUES (@ProductId, @SizeId)";
            command.Parameters.Clear();
            command.AddParameter("ProductId", productId);
            command.AddParameter("SizeId", productDisabledSizesTableItem.SizeId);

            var res = command.ExecuteNonQueryChecked();
            return res;
        }
        
        public static int Update(ProductDisabledSizesTableItem productDisabledSizesTableItem, System.Data.IDbCommand command)
        {
            if (productDisabledSizesTableItem == null) { throw new ArgumentNullException(nameof(productDisabledSizesTableItem)); }
            if (command == null) { throw new ArgumentNullException(nameof(command)); }
            
            command.CommandText = "UPDATE [ProductsDisabledSizes] SET [SizeId]=@SizeId WHERE [ProductId]=@ProductId AND [SizeId]=@SizeId";
            command.Parameters.Clear();
            command.AddParameter("ProductId", productDisabledSizesTableItem.ProductId);
            command.AddParameter("SizeId", productDisabledSizesTableItem.SizeId);

            var res = command.ExecuteNonQueryChecked();
            return res;
        }
	}
}
#pragma warning restore IDE0005
// ReSharper restore All
