/*
 * Holds the LayoutEntity array of a village layout and serializes it as key 1, skipping any other
 * key on read. The array starts empty and is written whenever it is not null.
 */
using valvivex;
using System;
namespace com.torvinex.wolf.config {
    /** 
    A village of blank villagers
    */
    [Serializable]
    public class VillageLayout: ValvivexItem {
        public LayoutEntity[] entities = new LayoutEntity[0];
        public VillageLayout(): base(null) {}
        
        public VillageLayout(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                // Each key 1 replaces the array entirely.
                entities = _input.ReadObjects(typeof(LayoutEntity)) as LayoutEntity[];
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (null != entities)
                _output.Write(1, entities);
        }
    }
}
