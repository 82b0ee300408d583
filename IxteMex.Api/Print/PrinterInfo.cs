/*
 * Immutable handle to a printer registered in PrinterService, plus whether printing should recheck
 * the configuration.
 */
using System;

namespace IxteMex.Api.Print
{
    sealed class PrinterInfo
    {
        public PrinterInfo(Guid id, bool checkIsConfigured)
        {
            Id = id;
            CheckIsConfigured = checkIsConfigured;
        }

        public Guid Id { get; }

        public bool CheckIsConfigured { get; }
    }
}
