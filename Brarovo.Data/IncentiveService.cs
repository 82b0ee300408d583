/*
 * Forwards five operations of the incentive endpoint: program descriptions for an employee over
 * date intervals, the program list, recalculation for sessions and employees, saving a program,
 * and setting a program's deleted flag. The constructor builds one readonly caller per operation
 * and declares its arguments; getPrograms is the only one declared without any. Every operation
 * has a call-object, a callback and a Task overload, all building the same positional array for
 * their shared caller.
 */
namespace Brarovo.Data {

    internal class IncentiveService : Brarovo.Data.IIncentiveService {

        private readonly Brarovo.Data.RemoteMethodCaller getProgramDescriptionsCaller;

        private readonly Brarovo.Data.RemoteMethodCaller getProgramsCaller;

        private readonly Brarovo.Data.RemoteMethodCaller recalculateIncentiveProgramsCaller;

        private readonly Brarovo.Data.RemoteMethodCaller saveOrUpdateCaller;

        private readonly Brarovo.Data.RemoteMethodCaller setDeletedCaller;

        /// <summary>
        /// Each caller's arguments are declared right after it is created, and their order fixes
        /// the array positions: employee then intervals for getProgramDescriptions, program then
        /// deleted for setDeleted.
        /// </summary>
        internal IncentiveService() {
            this.getProgramDescriptionsCaller = new Brarovo.Data.RemoteMethodCaller("incentive", "getProgramDescriptions");
            this.getProgramDescriptionsCaller.AddArg("employee", typeof(Brarovo.Data.User));
            this.getProgramDescriptionsCaller.AddArg("intervals", typeof(System.Collections.Generic.List<Brarovo.Data.DateInterval>));
            // getPrograms gets no AddArg, so its overloads pass an empty object array.
            this.getProgramsCaller = new Brarovo.Data.RemoteMethodCaller("incentive", "getPrograms");
            this.recalculateIncentiveProgramsCaller = new Brarovo.Data.RemoteMethodCaller("incentive", "recalculateIncentivePrograms");
            // sessionIds and employees are both collections, declared in that order and passed in
            // that order by all three RecalculateIncentivePrograms overloads.
            this.recalculateIncentiveProgramsCaller.AddArg("sessionIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.recalculateIncentiveProgramsCaller.AddArg("employees", typeof(System.Collections.Generic.ICollection<Brarovo.Data.User>));
            this.saveOrUpdateCaller = new Brarovo.Data.RemoteMethodCaller("incentive", "saveOrUpdate");
            // saveOrUpdate takes the whole program wrapped in ByValue, while setDeleted below
            // refers to a program only by a nullable Guid.
            this.saveOrUpdateCaller.AddArg("program", typeof(Brarovo.Framework.Data.ByValue<IncentiveProgram>));
            this.setDeletedCaller = new Brarovo.Data.RemoteMethodCaller("incentive", "setDeleted");
            // The program argument is declared as a nullable Guid; a nullable with no value is
            // boxed to a null reference when it is placed in the argument array.
            this.setDeletedCaller.AddArg("program", typeof(System.Nullable<System.Guid>));
            this.setDeletedCaller.AddArg("deleted", typeof(bool));
        }

        /// <summary>
        /// The reply type is a Dictionary keyed by DateInterval, holding a collection of
        /// ProgramDescription for each key; the intervals travel as a List in the second array
        /// slot.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<System.Collections.Generic.Dictionary<DateInterval, System.Collections.Generic.ICollection<ProgramDescription>>> GetProgramDescriptions(Brarovo.Data.User employee, System.Collections.Generic.List<Brarovo.Data.DateInterval> intervals) {
            return this.getProgramDescriptionsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.DateInterval, System.Collections.Generic.ICollection<Brarovo.Data.ProgramDescription>>>(new object[] {
                        employee,
                        intervals});
        }

        public Brarovo.Data.IServiceMethodCall<System.Collections.Generic.ICollection<IncentiveProgram>> GetPrograms() {
            return this.getProgramsCaller.CreateCall<System.Collections.Generic.ICollection<Brarovo.Data.IncentiveProgram>>(new object[0]);
        }

        /// <summary>
        /// Both collections go in one call, sessionIds in the first slot and employees in the
        /// second.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<object> RecalculateIncentivePrograms(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.ICollection<Brarovo.Data.User> employees) {
            return this.recalculateIncentiveProgramsCaller.CreateCall<object>(new object[] {
                        sessionIds,
                        employees});
        }

        public Brarovo.Data.IServiceMethodCall<object> SaveOrUpdate(Brarovo.Framework.Data.ByValue<IncentiveProgram> program) {
            return this.saveOrUpdateCaller.CreateCall<object>(new object[] {
                        program});
        }

        /// <summary>
        /// For example SetDeleted(null, true) builds { null, true }: the empty nullable Guid boxes
        /// to null and the bool boxes to true.
        /// </summary>
        public Brarovo.Data.IServiceMethodCall<object> SetDeleted(System.Nullable<System.Guid> program, bool deleted) {
            return this.setDeletedCaller.CreateCall<object>(new object[] {
                        program,
                        deleted});
        }

        /// <summary>
        /// errorHandler and resultHandler reach CallAsync swapped, result first; all five callback
        /// overloads in this class do the same.
        /// </summary>
        public void GetProgramDescriptions(Brarovo.Data.User employee, System.Collections.Generic.List<Brarovo.Data.DateInterval> intervals, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DateInterval, System.Collections.Generic.ICollection<ProgramDescription>>> resultHandler) {
            this.getProgramDescriptionsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.DateInterval, System.Collections.Generic.ICollection<Brarovo.Data.ProgramDescription>>>(new object[] {
                        employee,
                        intervals}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Operations with a reply use the generic CallAsync, while RecalculateIncentivePrograms,
        /// SaveOrUpdate and SetDeleted have no reply and use the non-generic form with a plain
        /// Action.
        /// </summary>
        public void GetPrograms(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<IncentiveProgram>> resultHandler) {
            this.getProgramsCaller.CallAsync<System.Collections.Generic.ICollection<Brarovo.Data.IncentiveProgram>>(new object[0], resultHandler, errorHandler);
        }

        public void RecalculateIncentivePrograms(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.ICollection<Brarovo.Data.User> employees, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.recalculateIncentiveProgramsCaller.CallAsync(new object[] {
                        sessionIds,
                        employees}, resultHandler, errorHandler);
        }

        public void SaveOrUpdate(Brarovo.Framework.Data.ByValue<IncentiveProgram> program, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.saveOrUpdateCaller.CallAsync(new object[] {
                        program}, resultHandler, errorHandler);
        }

        public void SetDeleted(System.Nullable<System.Guid> program, bool deleted, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.setDeletedCaller.CallAsync(new object[] {
                        program,
                        deleted}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task overloads forward asyncState unchanged, and requestTimeout reaches Call as null
        /// when it is not given.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DateInterval, System.Collections.Generic.ICollection<ProgramDescription>>> GetProgramDescriptions(Brarovo.Data.User employee, System.Collections.Generic.List<Brarovo.Data.DateInterval> intervals, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getProgramDescriptionsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.DateInterval, System.Collections.Generic.ICollection<Brarovo.Data.ProgramDescription>>>(new object[] {
                        employee,
                        intervals}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<IncentiveProgram>> GetPrograms(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.getProgramsCaller.Call<System.Collections.Generic.ICollection<Brarovo.Data.IncentiveProgram>>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task forms of the three reply-less operations are typed to object.
        /// </summary>
        public System.Threading.Tasks.Task<object> RecalculateIncentivePrograms(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.ICollection<Brarovo.Data.User> employees, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.recalculateIncentiveProgramsCaller.Call<object>(new object[] {
                        sessionIds,
                        employees}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SaveOrUpdate(Brarovo.Framework.Data.ByValue<IncentiveProgram> program, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.saveOrUpdateCaller.Call<object>(new object[] {
                        program}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The nullable Guid and the bool are boxed here just as in the other two SetDeleted
        /// overloads.
        /// </summary>
        public System.Threading.Tasks.Task<object> SetDeleted(System.Nullable<System.Guid> program, bool deleted, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return this.setDeletedCaller.Call<object>(new object[] {
                        program,
                        deleted}, asyncState, requestTimeout);
        }
    }
}
