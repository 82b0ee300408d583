using System;

using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

using BLToolkit.Data;
using BLToolkit.DataAccess;
using BLToolkit.Mapping;

namespace Brarovo.CashServer.BLToolkit.DataAccessors
{
	// Table declaration:
	// CREATE TABLE [dbo].[Images] (
	// 	[Id]            UNIQUEIDENTIFIER NOT NULL PRIMARY KEY ([Id] ASC),
	// 	[Image]         IMAGE            NOT NULL
	// );

	/// <summary>
	/// Images
	/// </summary>
	[global::System.Data.Linq.Mapping.Table(Name="Images")]
	[global::Brarovo.CashServer.BLToolkit.ResultSetHelpers.GenerateResultSetHelpers]
	internal sealed class SavedImage
	{
		/// <summary>
		/// Id (PrimaryKey)
		/// </summary>
		[global::System.Data.Linq.Mapping.Column(IsPrimaryKey=true)]
		public System.Guid Id { get; set; }

		/// <summary>
		/// Image [IMAGE] (NotNull)
		/// </summary>
		[global::System.Data.Linq.Mapping.Column(CanBeNull=false, DbType="image")]
		public byte[] Image { get; set; }
	}
}
