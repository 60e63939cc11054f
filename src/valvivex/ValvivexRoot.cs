using System;
using System.Collections.Specialized;

namespace valvivex
{
    public class ValvivexRoot
    {
        /// <summary>
        /// Container with pair of database type and its instance
        /// </summary>
        protected readonly ListDictionary tablesByType = new ListDictionary();

        /// <summary>
        /// Constructor for ValvivexRoot
        /// </summary>
        public ValvivexRoot()
        { if (CreatedInstance != null) { CreatedInstance(this); } }

        /// <summary>
        /// Raised from every constructor, including the implicit roots made by DefaultRoot and
        /// ValvivexDatabase.Root.
        /// </summary>
        public static event Action<ValvivexRoot> CreatedInstance;

        public void Register(ValvivexDatabase table, bool replaceExisting = true)
        {
            if (table == null) { return; }
            Type tableType = table.GetType();
            // Re-registering the same instance is always allowed; only a different instance of the
            // same type is refused when replaceExisting is false.
            if (replaceExisting || tablesByType.Contains(tableType) == false || tablesByType[tableType] == table) { tablesByType[tableType] = table; }
            else { throw new Exception("Another instance of database " + table.GetType().FullName + " already register in root (You must Unregister first)"); }
        }

        public ValvivexDatabase GetDb<T>()
        {
            Type tableType = typeof(T);
            // Keyed by exact runtime type, so a subclass registered under its own type is not
            // found by a base-type lookup.
            if (tablesByType.Contains(tableType) == false) { return null; } return (ValvivexDatabase)tablesByType[tableType];
        }
    }
} // namespace valvivex
