/*
 * Keeps one custom-data string per instance, which each set call overwrites.
 */
using System;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    public sealed class OperationDataContext : IOperationDataContext
    {
        private String data;

        public String GetCustomData()
        {
            // Null until SetCustomData runs.
            return data;
        }

        public void SetCustomData(String value)
        {
            data = value;
        }
    }
}
