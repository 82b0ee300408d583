/*
 * Declares one service call that updates a card-processing mapping passed as a ByValue wrapper and
 * returns nothing.
 */
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface ICardProcessingService
    {
        IServiceMethodCall<object> UpdateMapping(ByValue<CardProcessingMapping> mapping);
        void UpdateMapping(ByValue<CardProcessingMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> UpdateMapping(ByValue<CardProcessingMapping> mapping, object asyncState, TimeSpan? requestTimeout = null);
    }
}
