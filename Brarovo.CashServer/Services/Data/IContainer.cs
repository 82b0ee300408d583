/*
 * Describes packaging with weight, gross, amount, default and implicit flags, and barcodes keyed
 * by string with their BarcodeKind.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IContainer
    {
        Guid Id { get; }
        string Name { get; }
        decimal Weight { get; }
        decimal Gross { get; }
        decimal Amount { get; }
        bool IsDefault { get; }
        bool IsImplicit { get; }
        IReadOnlyDictionary<string, BarcodeKind> Barcodes { get; }
    }
}
