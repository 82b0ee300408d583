/*
 * Wraps one server operation in a caller object that the constructor builds once and that three
 * overloads share. Each overload packs the settings into a one-element argument array and hands it
 * to that caller. One overload returns a call object, one reports through an error handler and a
 * parameterless result callback, and one returns a task with optional state and timeout.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using Brarovo.Common.ServiceModel.Client;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.RelationServices;
    using Brarovo.Framework.Data.SpecialEntities;

    /// <summary>
    /// Client proxy for the server's BraratroCard5SettingsService. Its single remote method is
    /// offered as a call object, with callbacks, or as a task.
    /// </summary>
    internal class BraratroCard5SettingsService : IBraratroCard5SettingsService
    {
        /// <summary>
        /// Built once and reused by every overload, so the remote name and the argument list are
        /// defined in one place only.
        /// </summary>
        private readonly RemoteMethodCaller updateOrCreateBraratroCard5SettingsCaller;

        internal BraratroCard5SettingsService()
        {
            // The remote method name and the argument name "braratroCard5Settings" are sent as
            // written here. They must match the server exactly, including case.
            this.updateOrCreateBraratroCard5SettingsCaller = new RemoteMethodCaller("BraratroCard5SettingsService", "updateOrCreateBraratroCard5Settings");
            this.updateOrCreateBraratroCard5SettingsCaller.AddArg("braratroCard5Settings", typeof(ByValue<BraratroCard5Settings>));
        }

        public IServiceMethodCall<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings)
        {
            // The array holds a single value, matching the one argument registered in the
            // constructor. The call is typed as object, in line with the parameterless result
            // callback of the next overload.
            return this.updateOrCreateBraratroCard5SettingsCaller.CreateCall<object>(new object[] { braratroCard5Settings });
        }


        public void UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // The trailing null fills the last parameter of CallAsync, so no state object is
            // passed on this path.
            this.updateOrCreateBraratroCard5SettingsCaller.CallAsync(
                new object[] { braratroCard5Settings }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public Task<object> UpdateOrCreateBraratroCard5Settings(ByValue<BraratroCard5Settings> braratroCard5Settings, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            // requestTimeout defaults to null, so a caller that leaves it out passes null to Call
            // along with asyncState.
            return this.updateOrCreateBraratroCard5SettingsCaller.Call<object>(
                new object[] { braratroCard5Settings }, 
                asyncState, 
                requestTimeout);
        }
    }
}
