/*
 * Holds a shop category id for an action and turns it into a ShopCategory from GameConfig when
 * first needed. On the wire, this class's own fields sit in a nested block under key 38, after the
 * base fields. _wbase marks when ReadKey and Write are working inside that block.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class GotoShopAction: BaseAction
    {
        public GotoShopAction()
        {
        }
        public GotoShopAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string shopCategory_id = string.Empty;
        private ShopCategory _shopCategory;

        [JsonIgnore]
        public ShopCategory shopCategory
        {
            get {
                // Re-runs the GameConfig lookup only when _IsPropertyDirty flags the cache against
                // shopCategory_id; otherwise it returns the cached object.
                if(_IsPropertyDirty(_shopCategory, shopCategory_id))
                    _shopCategory = this.GetDb<GameConfig>().GetShopCategoryById(shopCategory_id);
                return _shopCategory;
            }
        }
        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        shopCategory_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==38)
            {                
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }else
            {
                base.ReadKey(_key,_input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if(!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(38, this);
                _wbase = false;
            }else
            {
                // An empty id is not written, and a reader then keeps the initializer's empty
                // string, so the value survives a round trip.
                if (!String.IsNullOrEmpty(shopCategory_id))
                {
                    _output.Write(1, shopCategory_id);
                }
            }
        }
    }
}
