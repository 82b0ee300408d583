/*
 * Declares the survey item operations, each offered three ways: as an IServiceMethodCall object,
 * as an AsyncErrorHandler plus result Action pair, and as a Task with caller state and an optional
 * request timeout.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface ISurveyItemsService
    {
        IServiceMethodCall<object> SaveSurveyItem(ByValue<SurveyItem> city);

        IServiceMethodCall<object> SetSurveyItemDeleted(Guid? cityId, bool deleted);

        void SaveSurveyItem(ByValue<SurveyItem> city, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSurveyItemDeleted(Guid? cityId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);

        System.Threading.Tasks.Task<object> SaveSurveyItem(ByValue<SurveyItem> city, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSurveyItemDeleted(Guid? cityId, bool deleted, object asyncState, TimeSpan? requestTimeout = null);
    }
}
