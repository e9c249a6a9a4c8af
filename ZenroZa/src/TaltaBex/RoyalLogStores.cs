/*
 * Sends each log entry to every installed store through one shared compound store, and reads
 * entries back from a single preferred store. The store list rejects a second store of the same
 * runtime type. Adding an entry first asks the base class, then passes the entry to each store and
 * raises the added event. Clear and Save are passed on to each store in list order.
 */
using System;
using System.Collections.Generic;

namespace TaltaBex
{
    public class RoyalLogStoreCompound : RoyalLogStoreBase
    {
        static RoyalLogStoreCompound mInstance;
        /// <summary>
        /// Created on first access; later accesses return the same instance.
        /// </summary>
        public static RoyalLogStoreCompound Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new RoyalLogStoreCompound();

                return mInstance;
            }
        }

        public bool DebugMode { get; set; }

        RoyalLogStoreList mLogStores;
        public RoyalLogStoreList LogStores { get => mLogStores; private set => mLogStores = value; }

        List<Type> mLogStorePreferOrder;
        public List<Type> LogStorePreferOrder { get => mLogStorePreferOrder; set => mLogStorePreferOrder = value; }
        /// <summary>
        /// Checks types in preference order and matches the exact runtime type only, so a subclass
        /// of a listed type does not match; with no match it falls back to the first installed
        /// store, or null when there is none.
        /// </summary>
        public RoyalLogStoreBase PrefferedLogStore
        {
            get
            {
                if (LogStorePreferOrder != null)
                    foreach (var preferedType in LogStorePreferOrder)
                        foreach (var logStore in LogStores)
                            if (logStore.GetType() == preferedType)
                                return logStore;

                if (LogStores.Count > 0)
                    return LogStores[0];

                return null;
            }
        }
        public override List<RoyalLogEntry> Entries => PrefferedLogStore.Entries;
        public override List<RoyalLogEntry> SavedEntries => PrefferedLogStore.SavedEntries;

        /// <summary>
        /// Disabled stores are skipped, so with no enabled store the result stays Activity; levels
        /// compare by the enum's numeric order.
        /// </summary>
        public RoyalLogEntry.Severities HighestLoggingLevel
        {
            get
            {
                var highestLevel = RoyalLogEntry.Severities.Activity;

                foreach (var store in LogStores)
                {
                    if (!store.Enabled)
                        continue;

                    if (store.LoggingLevel > highestLevel)
                        highestLevel = store.LoggingLevel;
                }

                return highestLevel;
            }
        }


        public RoyalLogStoreCompound()
        {
            LogStores = new RoyalLogStoreList();
        }

        public override bool Add(RoyalLogEntry logEntry)
        {
            // When the base rejects the entry, no store receives it and no event is raised.
            if (!base.Add(logEntry))
                return false;

            foreach (var l in LogStores)
                l.Add(logEntry);

            RaiseLogEntryAdded(logEntry);

            return true;
        }

        public override void Clear()
        {
            foreach (var l in LogStores)
                l.Clear();
        }

        public override void Save(bool saveInAnyCase)
        {
            foreach (var l in LogStores)
                l.Save(saveInAnyCase);
        }
    }

    public class RoyalLogStoreAlreadyInstalledException : Exception
    {
        public override string Message => $"LogStore type is already present and can't be installed twice.";
    }

    public class RoyalLogStoreList : List<RoyalLogStoreBase>
    {
        public RoyalLogStoreList() : base()
        {

        }

        public void AddRange(IEnumerable<RoyalLogStoreBase> logStores)
        {
            if (logStores == null)
                return;

            // Each item goes through the checked Add in turn, so a duplicate throws after the
            // earlier items are already added.
            foreach (var c in logStores)
                Add(c);
        }
        /// <summary>
        /// Null is ignored; a second store of the same exact runtime type throws instead of being
        /// added.
        /// </summary>
        public new void Add(RoyalLogStoreBase logStore)
        {
            if (logStore == null)
                return;

            var found = false;

            foreach (var c in this)
                if (c.GetType() == logStore.GetType())
                {
                    found = true;
                    break;
                }

            if (found)
                throw new RoyalLogStoreAlreadyInstalledException();

            base.Add(logStore);
        }

        /// <summary>
        /// Unlike Add, the is test also matches subclasses and interfaces; returns the first match,
        /// or default when none matches.
        /// </summary>
        public T GetLogStore<T>()
        {
            foreach (var logStore in this)
                if (logStore is T)
                    return (T)(object)logStore;

            return default(T);
        }

    }
}
