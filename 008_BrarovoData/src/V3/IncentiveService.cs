/*
 * Forwards the five IncentiveService operations to the remote side, one RemoteMethodCaller each,
 * all built in the constructor with their argument names and types. Every operation offers the
 * same three overloads: a call object from CreateCall, a callback pair through CallAsync, and a
 * Task from Call with optional state and timeout. Argument values go into an object array in
 * AddArg order. getPrograms registers no arguments and sends an empty array.
 * recalculateIncentivePrograms, saveOrUpdate and setDeleted yield no value the stub reads, so they
 * use object as the result type and a plain Action callback.
 */
namespace Brarovo.Data.V3
{
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class IncentiveService : IIncentiveService
    {
        internal IncentiveService()
        {
            this.getProgramDescriptionsCaller = new RemoteMethodCaller("IncentiveService", "getProgramDescriptions");
            // employee comes first and intervals second, and every GetProgramDescriptions array
            // follows this order.
            this.getProgramDescriptionsCaller.AddArg("employee", typeof(User));
            this.getProgramDescriptionsCaller.AddArg("intervals", typeof(List<DateInterval>));
            // No AddArg call follows, so getPrograms is sent with an empty argument array.
            this.getProgramsCaller = new RemoteMethodCaller("IncentiveService", "getPrograms");
            this.recalculateIncentiveProgramsCaller = new RemoteMethodCaller("IncentiveService", "recalculateIncentivePrograms");
            this.recalculateIncentiveProgramsCaller.AddArg("sessionIds", typeof(ICollection<Guid>));
            this.recalculateIncentiveProgramsCaller.AddArg("employees", typeof(ICollection<User>));
            this.saveOrUpdateCaller = new RemoteMethodCaller("IncentiveService", "saveOrUpdate");
            // The registered type is the wrapper ByValue<IncentiveProgram>, not IncentiveProgram
            // itself.
            this.saveOrUpdateCaller.AddArg("program", typeof(ByValue<IncentiveProgram>));
            this.setDeletedCaller = new RemoteMethodCaller("IncentiveService", "setDeleted");
            // The type is registered as Guid? rather than Guid, so the program argument may hold
            // no value. SetDeleted shows how a null value ends up in the array.
            this.setDeletedCaller.AddArg("program", typeof(Guid?));
            this.setDeletedCaller.AddArg("deleted", typeof(bool));
        }

        /// <summary>
        /// The result type is a Dictionary keyed by DateInterval, with a collection of
        /// ProgramDescription per key. This stub only names that type and builds nothing itself.
        /// </summary>
        public IServiceMethodCall<Dictionary<DateInterval, ICollection<ProgramDescription>>> GetProgramDescriptions(User employee, List<DateInterval> intervals)
        {
            return
              this.getProgramDescriptionsCaller.CreateCall<Dictionary<DateInterval, ICollection<ProgramDescription>>>(new object[]
                                              {
                                                employee,
                                                intervals
                                              });
        }

        public void GetProgramDescriptions(User employee, List<DateInterval> intervals, AsyncErrorHandler errorHandler, Action<Dictionary<DateInterval, ICollection<ProgramDescription>>> resultHandler)
        {
            this.getProgramDescriptionsCaller.CallAsync<Dictionary<DateInterval, ICollection<ProgramDescription>>>(
                new object[]
                {
                    employee,
                    intervals
                },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// asyncState is required and requestTimeout defaults to null. Both are forwarded to Call
        /// unchanged.
        /// </summary>
        public Task<Dictionary<DateInterval, ICollection<ProgramDescription>>> GetProgramDescriptions(User employee, List<DateInterval> intervals, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getProgramDescriptionsCaller.Call<Dictionary<DateInterval, ICollection<ProgramDescription>>>(new object[]
            {
                employee,
                intervals
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Because it has no parameters, this is the overload a bare GetPrograms() binds to. The
        /// Task overload needs asyncState.
        /// </summary>
        public IServiceMethodCall<ICollection<IncentiveProgram>> GetPrograms()
        {
            return
              this.getProgramsCaller.CreateCall<ICollection<IncentiveProgram>>(new object[]
                                              {
                                              });
        }

        public void GetPrograms(AsyncErrorHandler errorHandler, Action<ICollection<IncentiveProgram>> resultHandler)
        {
            this.getProgramsCaller.CallAsync<ICollection<IncentiveProgram>>(
                new object[]
                {
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<ICollection<IncentiveProgram>> GetPrograms(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getProgramsCaller.Call<ICollection<IncentiveProgram>>(new object[]
            {
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The values go in as sessionIds, then employees, matching the registration order. Neither
        /// collection is checked for null or emptiness before it is forwarded.
        /// </summary>
        public IServiceMethodCall<object> RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees)
        {
            return
              this.recalculateIncentiveProgramsCaller.CreateCall<object>(new object[]
                                              {
                                                sessionIds,
                                                employees
                                              });
        }

        /// <summary>
        /// resultHandler is a plain Action because the recalculation returns no value to this stub.
        /// </summary>
        public void RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.recalculateIncentiveProgramsCaller.CallAsync(
                new object[]
                {
                    sessionIds,
                    employees
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<object> RecalculateIncentivePrograms(ICollection<Guid> sessionIds, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.recalculateIncentiveProgramsCaller.Call<object>(new object[]
            {
                sessionIds,
                employees
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The ByValue&lt;IncentiveProgram&gt; wrapper is placed in the array exactly as received.
        /// </summary>
        public IServiceMethodCall<object> SaveOrUpdate(ByValue<IncentiveProgram> program)
        {
            return
              this.saveOrUpdateCaller.CreateCall<object>(new object[]
                                              {
                                                program
                                              });
        }

        public void SaveOrUpdate(ByValue<IncentiveProgram> program, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveOrUpdateCaller.CallAsync(
                new object[]
                {
                    program
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<object> SaveOrUpdate(ByValue<IncentiveProgram> program, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.saveOrUpdateCaller.Call<object>(new object[]
            {
                program
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Boxing a Guid? into the object array gives a null reference when program has no value
        /// and a boxed Guid otherwise. For example, SetDeleted(null, true) yields the array { null,
        /// true }.
        /// </summary>
        public IServiceMethodCall<object> SetDeleted(Guid? program, bool deleted)
        {
            return
              this.setDeletedCaller.CreateCall<object>(new object[]
                                              {
                                                program, 
                                                deleted
                                              });
        }

        /// <summary>
        /// System.Nullable&lt;Guid&gt; is the same type as Guid? in the overload above; only the
        /// spelling differs.
        /// </summary>
        public void SetDeleted(System.Nullable<Guid> program, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setDeletedCaller.CallAsync(
                new object[]
                {
                    program,
                    deleted
                },
                resultHandler,
                errorHandler,
                null);
        }

        public Task<object> SetDeleted(System.Nullable<Guid> program, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setDeletedCaller.Call<object>(new object[]
            {
                program,
                deleted
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Each of the five fields is readonly and set once in the constructor, so every overload
        /// of an operation reuses the same caller.
        /// </summary>
        private readonly RemoteMethodCaller getProgramDescriptionsCaller;

        private readonly RemoteMethodCaller getProgramsCaller;

        private readonly RemoteMethodCaller recalculateIncentiveProgramsCaller;

        private readonly RemoteMethodCaller saveOrUpdateCaller;

        private readonly RemoteMethodCaller setDeletedCaller;
    }
}
