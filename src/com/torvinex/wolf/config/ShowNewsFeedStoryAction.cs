/*
 * Reads and writes an action carrying a story id string, kept in a nested block under outer key 37
 * after the base class fields.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class ShowNewsFeedStoryAction: BaseAction
    {
        public ShowNewsFeedStoryAction()
        {
        }
        public ShowNewsFeedStoryAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// Stored as a plain string; nothing in this class resolves it to another object.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string storyId = string.Empty;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        storyId = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==37)
            {                
                // With _wbase set, key 1 inside the nested block reads storyId, and any other key
                // there goes to the base class.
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
                _output.Write(37, this);
                _wbase = false;
            }else
            {
                // Empty or null ids are omitted and read back as the empty initializer.
                if (!String.IsNullOrEmpty(storyId))
                {
                    _output.Write(1, storyId);
                }
            }
        }
    }
}
