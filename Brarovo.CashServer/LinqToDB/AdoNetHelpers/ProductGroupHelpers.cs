// ReSharper disable All
#pragma warning disable IDE0005
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	// This code is generated using AdoNetHelpersGeneratorTT, all manual changes will be lost!
	// To modify: ProductGroup.cs
	[System.CodeDom.Compiler.GeneratedCode("dotnet-t4-project-item", "1.0")]
	
	internal static class ProductGroupHelpers
	{
		
		public const string TableName = "ProductGroups";

		public const string PkIndexName = "PK_ProductGroups";

		private static ColumnIndicesContainer columnIndices;

		public static ColumnIndicesContainer ColumnIndices
		{
		    get
		    {
		        if (columnIndices == null) { throw new InvalidOperationException($"Column indices for {nameof(ProductGroup)} haven't been initialized yet."); }
		        return columnIndices; 
		    }
		}

		internal static void EnsureColumnIndices(IDataRecord record)
		{
		    if (columnIndices != null) { return; }
		    columnIndices = new ColumnIndicesContainer(record);
		}

        public static ProductGroup Read(IDataRecord record, IDeserializationContext deserializationContext)
        {
            if (record == null) { throw new ArgumentNullException(nameof(record)); }
            if (deserializationContext == null) { throw new ArgumentNullException(nameof(deserializationContext)); }

            var id = record.GetGuid(ColumnIndices.Id);
            var res = deserializationContext.CreateRootEntity<ProductGroup>(id, typeof(ProductGroup));
            
			res.Id = record.GetGuid(ColumnIndices.Id);
			res.Revision = record.GetInt32(ColumnIndices.Revision);
			res.Deleted = record.GetBoolean(ColumnIndices.Deleted);
			res.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
			res.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
			res.Parent = record.IsDBNull(ColumnIndices.Parent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<Brarovo.CashServer.Services.Data.IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
			res.Color = record.IsDBNull(ColumnIndices.Color) ? (Brarovo.CashServer.Services.Data.RgbColor?)null : (Brarovo.CashServer.Services.Data.RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof(Brarovo.CashServer.Services.Data.RgbColor?));
			res.FontColor = record.IsDBNull(ColumnIndices.FontColor) ? (Brarovo.CashServer.Services.Data.RgbColor?)null : (Brarovo.CashServer.Services.Data.RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof(Brarovo.CashServer.Services.Data.RgbColor?));
			res.Position = record.GetInt32(ColumnIndices.Position);
			res.Num = record.GetString(ColumnIndices.Num);
			res.ImageId = record.IsDBNull(ColumnIndices.ImageId) ? (Guid?)null : record.GetGuid(ColumnIndices.ImageId);
			res.IsVisibleInCurrentDepartment = record.IsDBNull(ColumnIndices.IsVisibleInCurrentDepartment) ? (bool?)null : record.GetBoolean(ColumnIndices.IsVisibleInCurrentDepartment);
			res.FastCode = record.GetString(ColumnIndices.FastCode);

            deserializationContext.OnDeserialized(res);
            res.AfterDeserialization();
            return res;
        }

        internal class ColumnIndicesContainer
        {
            public readonly int Id;
			public readonly int Revision;
			public readonly int Deleted;
			public readonly int NameValue;
			public readonly int NameResourceId;
			public readonly int Parent;
			public readonly int Color;
			public readonly int FontColor;
			public readonly int Position;
			public readonly int Num;
			public readonly int ImageId;
			public readonly int IsVisibleInCurrentDepartment;
			public readonly int FastCode;

            public ColumnIndicesContainer(IDataRecord record)
            {
				Id = record.GetOrdinal("Id");
				Revision = record.GetOrdinal("Revision");
				Deleted = record.GetOrdinal("Deleted");
				NameValue = record.GetOrdinal("NameValue");
				NameResourceId = record.GetOrdinal("NameResourceId");
				Parent = record.GetOrdinal("ParentId");
				Color = record.GetOrdinal("Color");
				FontColor = record.GetOrdinal("FontColor");
				Position = record.GetOrdinal("Position");
				Num = record.GetOrdinal("Num");
				ImageId = record.GetOrdinal("ImageId");
				IsVisibleInCurrentDepartment = record.GetOrdinal("IsVisibleInCurrentDepartment");
				FastCode = record.GetOrdinal("FastCode");
            }
        }

        public static IReadOnlyList<ProductGroup> ReadAll(System.Data.IDbConnection connection, IDeserializationContext deserializationContext)
        {
            if (connection == null) { throw new ArgumentNullException(nameof(connection)); }
            if (deserializationContext == null) { throw new ArgumentNullException(nameof(deserializationContext)); }
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }
        
        public static IReadOnlyList<ProductGroup> ReadAll(System.Data.IDbCommand command, IDeserializationContext deserializationContext)
        {
            if (command == null) { throw new ArgumentNullException(nameof(command)); }
            if (deserializationContext == null) { throw new ArgumentNullException(nameof(deserializationContext)); }

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [ProductGroups]";

            var res = new List<ProductGroup>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    res.Add(Read(reader, deserializationContext));
                }
            }

            return res;
        }
        
        public static ProductGroup ReadOrDefault(System.Data.IDbConnection connection, Guid id, IDeserializationContext deserializationContext)
        {
            if (connection == null) { throw new ArgumentNullException(nameof(connection)); }
            if (deserializationContext == null) { throw new ArgumentNullException(nameof(deserializationContext)); }
            
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [ProductGroups] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                command.Transaction = null;

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    if (reader.Read())
                    {
                        return Read(reader, deserializationContext);
                    }
                    return null;
                }
            }
        }
        
                
        public static ProductGroup ReadOrDefault(System.Data.IDbCommand command, Guid id, IDeserializationContext deserializationContext)
        {
            if (command == null) { throw new ArgumentNullException(nameof(command)); }
            if (deserializationContext == null) { throw new ArgumentNullException(nameof(deserializationContext)); }

            command.CommandText = "SELECT * FROM [ProductGroups] WHERE [Id]=@Id";
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    return Read(reader, deserializationContext);
                }
                return null;
            }
        }
        
        public static int Insert(ProductGroup productGroup, System.Data.IDbCommand command)
        {
            if (productGroup == null) { throw new ArgumentNullException(nameof(productGroup)); }
            if (command == null) { throw new ArgumentNullException(nameof(command)); }

            command.CommandText = "INSERT INTO [" + TableName + "] ([Id], [Revision], [Deleted], [NameValue], [NameResourceId], [ParentId], [Color], [FontColor], [Position], [Num], [ImageId], [IsVisibleInCurrentDepartment], [FastCode]) VALUES (@Id, @Revision, @Deleted, @NameValue, @NameResourceId, @ParentId, @Color, @FontColor, @Position, @Num, @ImageId, @IsVisibleInCurrentDepartment, @FastCode)";
            command.Parameters.Clear();
			command.AddParameter("Id", productGroup.Id);
			command.AddParameter("Revision", productGroup.Revision);
			command.AddParameter("Deleted", productGroup.Deleted);
			if (productGroup.NameValue != null) { command.AddParameter("NameValue", productGroup.NameValue); } else { command.AddParameter("NameValue", DBNull.Value); }
			if (productGroup.NameResourceId != null) { command.AddParameter("NameResourceId", productGroup.NameResourceId); } else { command.AddParameter("NameResourceId", DBNull.Value); }
			if (productGroup.Parent != null) { command.AddParameter("ParentId", productGroup.Parent.Id); } else { command.AddParameter("ParentId", DBNull.Value); }
			if (productGroup.Color != null) { command.AddParameter("Color", CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(Brarovo.CashServer.Services.Data.RgbColor?))); } else { command.AddParameter("Color", DBNull.Value); }
			if (productGroup.FontColor != null) { command.AddParameter("FontColor", CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(Brarovo.CashServer.Services.Data.RgbColor?))); } else { command.AddParameter("FontColor", DBNull.Value); }
			command.AddParameter("Position", productGroup.Position);
			command.AddParameter("Num", productGroup.Num);
			if (productGroup.ImageId != null) { command.AddParameter("ImageId", productGroup.ImageId.Value); } else { command.AddParameter("ImageId", DBNull.Value); }
			if (productGroup.IsVisibleInCurrentDepartment != null) { command.AddParameter("IsVisibleInCurrentDepartment", productGroup.IsVisibleInCurrentDepartment.Value); } else { command.AddParameter("IsVisibleInCurrentDepartment", DBNull.Value); }
			command.AddParameter("FastCode", productGroup.FastCode);

            var res = command.ExecuteNonQueryChecked();
            
            return res;
        }
        
        public static int Update(ProductGroup productGroup, System.Data.IDbCommand command)
        {
            if (productGroup == null) { throw new ArgumentNullException(nameof(productGroup)); }
            if (command == null) { throw new ArgumentNullException(nameof(command)); }
            
            command.CommandText = "UPDATE [" + TableName + "] SET [Revision]=@Revision, [Deleted]=@Deleted, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ParentId]=@ParentId, [Color]=@Color, [FontColor]=@FontColor, [Position]=@Position, [Num]=@Num, [ImageId]=@ImageId, [IsVisibleInCurrentDepartment]=@IsVisibleInCurrentDepartment, [FastCode]=@FastCode WHERE [Id]=@Id";
            command.Parameters.Clear();
			command.AddParameter("Id", productGroup.Id);
			command.AddParameter("Revision", productGroup.Revision);
			command.AddParameter("Deleted", productGroup.Deleted);
			if (productGroup.NameValue != null) { command.AddParameter("NameValue", productGroup.NameValue); } else { command.AddParameter("NameValue", DBNull.Value); }
			if (productGroup.NameResourceId != null) { command.AddParameter("NameResourceId", productGroup.NameResourceId); } else { command.AddParameter("NameResourceId", DBNull.Value); }
			if (productGroup.Parent != null) { command.AddParameter("ParentId", productGroup.Parent.Id); } else { command.AddParameter("ParentId", DBNull.Value); }
			if (productGroup.Color != null) { command.AddParameter("Color", CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(Brarovo.CashServer.Services.Data.RgbColor?))); } else { command.AddParameter("Color", DBNull.Value); }
			if (productGroup.FontColor != null) { command.AddParameter("FontColor", CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(Brarovo.CashServer.Services.Data.RgbColor?))); } else { command.AddParameter("FontColor", DBNull.Value); }
			command.AddParameter("Position", productGroup.Position);
			command.AddParameter("Num", productGroup.Num);
			if (productGroup.ImageId != null) { command.AddParameter("ImageId", productGroup.ImageId.Value); } else { command.AddParameter("ImageId", DBNull.Value); }
			if (productGroup.IsVisibleInCurrentDepartment != null) { command.AddParameter("IsVisibleInCurrentDepartment", productGroup.IsVisibleInCurrentDepartment.Value); } else { command.AddParameter("IsVisibleInCurrentDepartment", DBNull.Value); }
			command.AddParameter("FastCode", productGroup.FastCode);

            var res = command.ExecuteNonQueryChecked();
            return res;
        }
        
        public static void UpdateOrInsert(ProductGroup productGroup, IDbTransaction transaction)
        {
            if (productGroup == null) { throw new ArgumentNullException(nameof(productGroup)); }
            UpdateOrInsert(new[] { productGroup }, transaction);
        }
        
        public static void UpdateOrInsert(IReadOnlyCollection<ProductGroup> productGroups, IDbTransaction transaction)
        {
            UpdateOrInsertAndDelete(productGroups, Array.Empty<Guid>(), transaction);
        }
        
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<ProductGroup> productGroups, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<ProductGroup> onUpdate = null)
        {
            if (productGroups == null) { throw new ArgumentNullException(nameof(productGroups)); }
            if (idsToDelete == null) { throw new ArgumentNullException(nameof(idsToDelete)); }
            if (transaction == null) { throw new ArgumentNullException(nameof(transaction)); }

            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                foreach (var productGroup in productGroups)
                {
                    var updatedRowCount = Update(productGroup, command);
                    if (updatedRowCount == 1)
                    {
                        onUpdate?.Invoke(productGroup);
                    }
                    else
                    {
                        Insert(productGroup, command);
                    }
                }

                foreach (var idToDelete in idsToDelete)
                {
                    command.CommandText = "DELETE FROM [ProductGroups] WHERE [Id]=@Id";
                    command.Parameters.Clear();
		            command.AddParameter("Id", idToDelete);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
	}
}
#pragma warning restore IDE0005
// ReSharper restore All
