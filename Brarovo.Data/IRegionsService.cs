/*
 * Declares a regions update that takes a list of ByValue<Region>, in three calling forms. Because
 * it returns nothing, two forms yield object and the callback form takes a parameterless Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  public interface IRegionsService
  {
    IServiceMethodCall<object> UpdateRegions(List<ByValue<Region>> regions);

    void UpdateRegions(List<ByValue<Region>> regions, AsyncErrorHandler errorHandler, Action resultHandler);

    Task<object> UpdateRegions(List<ByValue<Region>> regions, object asyncState, TimeSpan? requestTimeout = null);
  }
}
