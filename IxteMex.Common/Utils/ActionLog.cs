/*
 * Keeps a process-wide, bounded in-memory trail of user actions, message boxes and screen
 * navigations, and renders it as timestamped strings. Every logging call enqueues a boxed entry
 * struct into a queue capped at 100, dropping the oldest, and records it as LastEntry. When the
 * last entry is already a navigation entry, navigation calls extend it instead, so consecutive
 * from/to steps collapse into one line. GetLogStrings snapshots the queue under its SyncRoot lock
 * and formats each entry with ToString.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.Utils
{
    public sealed class ActionLog
    {
        public static readonly ActionLog Instance = new ActionLog();
        private const int EntriesMaxCount = 100;
        /// <summary>
        /// Non-generic queue of boxed entry structs; its SyncRoot is the lock taken for every
        /// snapshot and enqueue.
        /// </summary>
        private readonly System.Collections.Queue Entries = new System.Collections.Queue(EntriesMaxCount);

        /// <summary>
        /// Last object passed to Enqueue, whatever its type; the navigation calls test it to decide
        /// whether to merge.
        /// </summary>
        private object LastEntry { get; set; }

        private ActionLog() { }
        public void LogAction(string actionName)
        {
            // Only this one action name is dropped, and only by this overload; LogAction with a
            // param still logs it.
            if (actionName == "HideDishPricesAndStopListButton")
            {
                return;
            }
            Enqueue(new ActionLogEntry(actionName));
        }

        public void LogAction(string actionName, object param)
        {
            Enqueue(new ActionLogEntry(actionName, param));
        }

        public void LogMessageBox(string text, string caption, string result)
        {
            Enqueue(new MessageBoxLogEntry(text, caption, result));
        }

        public void LogNavigationFrom(Type oldState)
        {
            // Unboxing gives a copy of the struct, but the copy shares the same Navigations stack
            // as the boxed entry in the queue, so adding to it changes the queued entry. Trace: on
            // a fresh log, LogNavigationFrom(A) enqueues "A >-> ", LogNavigationTo(B) fills it to
            // "A >-> B", and a following LogNavigationFrom(B) adds a second step, giving "A >-> B,
            // B >-> ".
            var navigationLogEntry = LastEntry as NavigationLogEntry?;
            if (navigationLogEntry != null)
            {
                navigationLogEntry.Value.AddNavigationFrom(oldState);
            }
            else
            {
                Enqueue(new NavigationLogEntry(isBack: false, isTo: false, stateType: oldState));
            }
        }

        public void LogNavigationBackFrom(Type oldState)
        {
            var navigationLogEntry = LastEntry as NavigationLogEntry?;
            if (navigationLogEntry != null)
            {
                navigationLogEntry.Value.AddNavigationBackFrom(oldState);
            }
            else
            {
                Enqueue(new NavigationLogEntry(isBack: true, isTo: false, stateType: oldState));
            }
        }

        public void LogNavigationTo(Type newState)
        {
            var navigationLogEntry = LastEntry as NavigationLogEntry?;
            if (navigationLogEntry != null)
            {
                navigationLogEntry.Value.AddNavigationTo(newState);
            }
            else
            {
                Enqueue(new NavigationLogEntry(isBack: false, isTo: true, stateType: newState));
            }
        }

        public void LogNavigationBackTo(Type newState)
        {
            var navigationLogEntry = LastEntry as NavigationLogEntry?;
            if (navigationLogEntry != null)
            {
                // Merging goes through AddNavigationTo, which only sets the target, so the step
                // keeps the back flag of the From call it completes; isBack here matters only when
                // a new entry is started.
                navigationLogEntry.Value.AddNavigationTo(newState);
            }
            else
            {
                Enqueue(new NavigationLogEntry(isBack: true, isTo: true, stateType: newState));
            }
        }

        public string[] GetLogStrings()
        {
            return GetLogStrings(false);
        }

        public string[] GetLogStrings(bool clearLog)
        {
            object[] encryptedEntries;
            // The snapshot and the optional clear happen under the lock, while string formatting
            // runs outside it.
            lock (Entries.SyncRoot)
            {
                encryptedEntries = Entries.ToArray();
                if (clearLog)
                {
                    Entries.Clear();
                }
            }
            return Array.ConvertAll(encryptedEntries, e => e.ToString());
        }

        #region Private implementation

        private void Enqueue(object entry)
        {
            lock (Entries.SyncRoot)
            {
                // At 100 entries the oldest is dropped first, so the 101st call leaves entries 2
                // to 101.
                if (Entries.Count == EntriesMaxCount)
                {
                    Entries.Dequeue();
                }
                Entries.Enqueue(entry);
                LastEntry = entry;
            }
        }

        private struct ActionLogEntry
        {
            private readonly string ActionName;
            private readonly string Param;
            private readonly DateTime Dt;

            public ActionLogEntry(string actionName)
            {
                ActionName = actionName;
                Param = null;
                Dt = DateTime.Now;
            }

            public ActionLogEntry(string actionName, object param)
            {
                ActionName = actionName;
                Dt = DateTime.Now;
                // Param is turned into text when the entry is created: through ToActionLogString
                // when the object implements IActionLogDisplayable, and through ToString
                // otherwise. Later changes to the object therefore do not show in the log.
                Param = param == null
                    ? null
                    : (param is IActionLogDisplayable
                        ? ((IActionLogDisplayable)param).ToActionLogString()
                        : param.ToString());
            }
            #region Equals
            /// <summary>
            /// Equality and hash code use only ActionName, so two entries with the same name but
            /// different params or times compare equal.
            /// </summary>
            bool Equals(ActionLogEntry other)
            {
                return Equals(other.ActionName, ActionName);
            }

            public override bool Equals(object obj)
            {
                return obj is ActionLogEntry && Equals((ActionLogEntry)obj);
            }

            public override int GetHashCode()
            {
                if (ActionName == null)
                {
                    return 0;
                }
                return ActionName.GetHashCode();
            }
            #endregion

            public override string ToString()
            {
                if (Param != null)
                    return $"{Dt:dd.MM.yy HH:mm:ss.fff}, {ActionName}, {Param}";

                return $"{Dt:dd.MM.yy HH:mm:ss.fff}, {ActionName}";
            }
        }

        private struct MessageBoxLogEntry
        {
            private readonly string Text;
            private readonly string Caption;
            private readonly string Result;
            private readonly DateTime Dt;

            public MessageBoxLogEntry(string text, string caption, string result)
            {
                Text = text;
                Caption = caption;
                Result = result;
                Dt = DateTime.Now;
            }

            public override string ToString()
            {
                // Text and caption are joined by a colon inside quotes, followed by the chosen
                // result.
                return $"{Dt:dd.MM.yy HH:mm:ss.fff}, MessageBox \"{Text}:{Caption}\" -> {Result} ";
            }
        }

        private struct NavigationLogEntry
        {
            private struct Navigation
            {
                public Type StateFrom;
                public Type StateTo;
                public bool IsBack;

                public override string ToString()
                {
                    if (!IsBack)
                    {
                        // Forward steps print as "From >-> To" and back steps as "From <-> To"; a
                        // missing side prints as empty.
                        return $"{(StateFrom == null ? "" : StateFrom.Name)} >-> {(StateTo == null ? "" : StateTo.Name)}";
                    }
                    return $"{(StateFrom == null ? "" : StateFrom.Name)} <-> {(StateTo == null ? "" : StateTo.Name)}";
                }
            }

            private readonly Stack<Navigation> Navigations;
            private readonly DateTime Dt;

            public NavigationLogEntry(bool isBack, bool isTo, Type stateType)
            {
                // The constructor always pushes one step, so the stack is never empty when
                // AddNavigationTo pops.
                Navigations = new Stack<Navigation>();
                Dt = DateTime.Now;
                var navigation = new Navigation
                {
                    IsBack = isBack
                };
                if (isTo)
                {
                    navigation.StateTo = stateType;
                }
                else
                {
                    navigation.StateFrom = stateType;
                }
                Navigations.Push(navigation);
            }

            public void AddNavigationFrom(Type stateType)
            {
                Navigations.Push(new Navigation { IsBack = false, StateFrom = stateType });
            }

            public void AddNavigationBackFrom(Type stateType)
            {
                Navigations.Push(new Navigation { IsBack = true, StateFrom = stateType });
            }

            public void AddNavigationTo(Type stateType)
            {
                // Pop, change, push: the step is a struct, so changing a copy would not reach the
                // one stored in the stack.
                var entry = Navigations.Pop();
                entry.StateTo = stateType;
                Navigations.Push(entry);
            }

            public override string ToString()
            {
                // Stack.ToArray returns the newest step first; the loop fills the array in
                // reverse, so steps print oldest first.
                var navigations = Navigations.ToArray();
                var sNavigations = new string[Navigations.Count];

                for (var i = 0; i < navigations.Length; i++)
                    sNavigations[i] = navigations[navigations.Length - i - 1].ToString();

                return $"{Dt:dd.MM.yy HH:mm:ss.fff}, {string.Join(", ", sNavigations)}";
            }

            #region Equals

            bool Equals(NavigationLogEntry other)
            {
                // Two navigation entries are equal only when they share the same stack instance.
                return other.Navigations == Navigations;
            }

            public override bool Equals(object obj)
            {
                return obj is NavigationLogEntry && Equals((NavigationLogEntry)obj);
            }

            public override int GetHashCode()
            {
                if (Navigations == null)
                {
                    return 0;
                }
                return Navigations.GetHashCode();
            }
            #endregion
        }

        #endregion
    }
}
