/*
 * Base for protobuf-style items that reach databases through a ValvivexRoot. The root starts as
 * the static DefaultRoot, is replaced by the input's root on Read, or is set by SetRoot. GetDb
 * looks up type T there and throws NoTableException when it is missing.
 */
namespace valvivex
{
    public abstract class ValvivexItem : ProtoItem
    {
        protected ValvivexRoot _root = null;

        public static ValvivexRoot DefaultRoot = new ValvivexRoot();

        public ValvivexItem(ValvivexRoot root = null) { _root = root ?? DefaultRoot; }

        /// <summary>
        /// Replaces the constructor's default root with the input's root, even when that root is
        /// null.
        /// </summary>
        public override void Read(ProtoInput input) { _root = input.Root; base.Read(input); }

        public T GetDb<T>() where T : ValvivexDatabase
        {
            if (_root != null)
            {
                ValvivexDatabase db = _root.GetDb<T>();
                if (db == null) { throw new NoTableException("Database '" + typeof(T) + "' not found in ValvivexRoot[" + _root.GetHashCode() + "], ensure database is registered to root for " + this); }
                else return db as T;
            }
            else { throw new NoTableException("Database '" + typeof(T) + "' not found as ValvivexRoot is not set, ensure root is set and database is registered to root for " + this); }
        }

        /// <summary>
        /// True only when obj is null and id is non-empty: (null, "a") gives true, while a non-null
        /// obj or an empty id gives false.
        /// </summary>
        protected bool _IsPropertyDirty(object obj, string id) { return (obj == null) && (string.IsNullOrEmpty(id) == false); }

        public virtual ValvivexItem SetRoot(ValvivexRoot root) { if (root != null) { _root = root; } return this; }

        public override ProtoItem DeepCopy()
        { return ProtoInput.FromBytes(ToBytes(128), GetType(), _root); }
    }
} // namespace valvivex
