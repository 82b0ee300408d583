/*
 * Maps one searchable customer or counteragent row of the Customers table through LinqToDB
 * attributes, with a Guid Id alongside the RowId primary key. Every text column is marked NotNull
 * in the mapping, so each needs a string rather than null when a row is written.
 */
using System;

using Brarovo.CashServer.LinqToDB.SQLite;

using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Search
{
  [Table("Customers")]
  public sealed class SearchCustomer : ISearchEntity
  {
    [Column, PrimaryKey]
    public long? RowId { get; set; }

    [Column, NotNull]
    [Unindexed]
    public Guid Id { get; set; }

    [Column, NotNull]
    public bool InBlackList { get; set; }

    [Column, NotNull]
    public string Name { get; set; }

    [Column, NotNull]
    public string Surname { get; set; }

    [Column, NotNull]
    public string CardNumber { get; set; }

    [Column, NotNull]
    public string Address { get; set; }

    /// <summary>
    /// The phone is kept in two columns, one for substring search and one for exact match, so each
    /// kind of lookup has its own value.
    /// </summary>
    [Column, NotNull]
    public string PhoneForSubstringSearch { get; set; }

    [Column, NotNull]
    public string PhoneForExactMatch { get; set; }

    [Column, NotNull]
    public string Comment { get; set; }
    // Контрагент.
    [Column, NotNull]
    public string LinkedCounteragent { get; set; }

    [Column, NotNull]
    public string CounteragentName { get; set; }

    [Column, NotNull]
    public string CounteragentCode { get; set; }

    [Column, NotNull]
    public string CounteragentAddress { get; set; }

    [Column, NotNull]
    public string CounteragentAccountingReasonCode { get; set; }

    [Column, NotNull]
    public string CounteragentRecipientCode { get; set; }

    [Column, NotNull]
    public string CounteragentPublicOrganizationProjectCode { get; set; }

    [Column, NotNull]
    public string CounteragentPublicOrganizationTenderCode { get; set; }

    [Column, NotNull]
    public string CounteragentFullAddress { get; set; }

    /// <summary>
    /// Two separate flags, so a row can be a customer, a counteragent, both or neither.
    /// </summary>
    [Column, NotNull]
    public bool IsCounteragent { get; set; }
    [Column, NotNull]
    public bool IsCustomer { get; set; }
  }
}
