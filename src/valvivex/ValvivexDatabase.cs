/*
 * A database registers itself in a ValvivexRoot under its runtime type so items can find it with
 * GetDb. Root creates and joins a new root on first access when none is set.
 */
namespace valvivex
{
    public class ValvivexDatabase : ValvivexItem
    {
        public ValvivexDatabase() : base(null) { }

        public ValvivexRoot Root { get { if (_root == null) { RegisterToRoot(new ValvivexRoot()); } return _root; } }

        public void RegisterToRoot(ValvivexRoot root, bool canReplaceDupDb = true)
        { if (root != null) { root.Register(this, canReplaceDupDb); if (_root != root) { SetRoot(root); } } }

        public override ValvivexItem SetRoot(ValvivexRoot root)
        { if (root != null) { base.SetRoot(root); root.Register(this, false); } return this; }

        public virtual string GetVersion() { return null; }

        public virtual void SetVersion(string ver) { }
    }
} // namespace valvivex
