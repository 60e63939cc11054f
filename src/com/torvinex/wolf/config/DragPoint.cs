/*
 * Reads and writes drag points whose kind is marked by the outer key: 1 means
 * UIHighlightDragPoint, 2 means WorldAbsoluteDragPoint and 3 means WorldBuildingDragPoint.
 * ReadAndCreate looks ahead for that key, builds the matching subclass, rewinds and reads the
 * whole object into it. Each subclass wraps its own fields in a nested message under its key. A
 * private _wbase flag, set only around the nested read or write, tells ReadKey and Write whether
 * they are handling the outer key or the inner fields.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using valvivex;

    public class DragPoint : ValvivexItem, DerivedValvivexItem
    {
        public DragPoint() : base(null) { }
        public DragPoint(ValvivexRoot root) : base(root) { }
        
        /// <summary>
        /// A kind key read here reads the nested message into this same instance, so its inner keys
        /// pass through the overridden ReadKey again.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: _input.ReadObject(this); break;
                case 2: _input.ReadObject(this); break;
                case 3: _input.ReadObject(this); break;
                default: _input.Skip(); break;
            }
        }

        /// <summary>
        /// Reads field headers until one of keys 1 to 3 appears or header 0 ends the data, skipping
        /// other fields along the way; for input holding only key 5, the loop skips it, reads 0 and
        /// falls back to a plain DragPoint.
        /// </summary>
        public static DragPoint ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
            // peek at key to determine type of source
            DragPoint _result = null;
            while (_result == null)
            {
                int _key = _input.ReadFieldHeader();
                if (_key == 0) break;
                switch (_key)
                {
                    case 1: _result = new UIHighlightDragPoint(); break;
                    case 2: _result = new WorldAbsoluteDragPoint(); break;
                    case 3: _result = new WorldBuildingDragPoint(); break;
                    default: _input.Skip(); break;
                }
            }
            if (_result == null) _result = new DragPoint();
            // The look-ahead has consumed headers, so rewinding is needed before ReadObject reads
            // every field from the start into the new instance.
            _input.RestoreCheckpoint(_checkpoint);
            _input.ReadObject(_result);
            return _result;
        }
        
        /// <summary>
        /// The base type has no fields, so nothing is written here before a subclass writes its
        /// nested message.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
        }
    }

    public class WorldAbsoluteDragPoint : DragPoint
    {
        /// <summary>
        /// Position  
        /// </summary>
        [DefaultValue(null)]
        public Position 	position;

        /// <summary>
        /// Clear at the outer level and set only while the nested field 2 is read or written, which
        /// is when key 1 means position.
        /// </summary>
        private bool _wbase = false;
        
        public WorldAbsoluteDragPoint()
        {
        }
        
        public WorldAbsoluteDragPoint(ValvivexRoot root) : base(root)
        {
        }
        
        /// <summary>
        /// For outer key 2 holding inner key 1, the first call sees the flag clear and key 2, sets
        /// it and reads the nested message into this, where key 1 becomes position; other outer
        /// keys go to DragPoint.ReadKey.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_wbase)
            {
                switch (_key)
                {
                    case 1: position = (Position)_input.ReadObject(typeof(Position)); break;
                    default: base.ReadKey(_key, _input); break;
                }
            }
            else if (_key == 2)
            {
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// The outer call writes this under key 2 with the flag set, so the else branch emits
        /// position inside it; clearing the flag afterwards lets the next Write start at the outer
        /// level again.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(2, this);
                _wbase = false;
            }
            else
            {
                if (position != null) _output.Write(1, position);
            }
        }
    }

    public class UIHighlightDragPoint : DragPoint
    {
        /// <summary>
        /// Highlight Key  
        /// </summary>
        [DefaultValue("")]
        public string 	highlightKey = string.Empty;
        
        /// <summary>
        /// Copy Scaling Sprite To Overlay  
        /// </summary>
        [DefaultValue(false)]
        public bool 	copyScalingSpriteToOverlay = false;

        /// <summary>
        /// Needed because the inner keys reuse outer numbers: with the flag clear, key 1 opens the
        /// nested message, and with it set, key 1 is highlightKey and key 2 is
        /// copyScalingSpriteToOverlay.
        /// </summary>
        private bool _wbase = false;
        
        public UIHighlightDragPoint()
        {
        }
        
        public UIHighlightDragPoint(ValvivexRoot root) : base(root)
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_wbase)
            {
                switch (_key)
                {
                    case 1: highlightKey = _input.ReadString(); break;
                    case 2: copyScalingSpriteToOverlay = _input.ReadBool(); break;
                    default: base.ReadKey(_key, _input); break;
                }
            }
            else if (_key == 1)
            {
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Inner fields are written only when non-default, so with an empty highlightKey and a
        /// false flag the nested message under key 1 holds no inner fields.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(1, this);
                _wbase = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(highlightKey)) _output.Write(1, highlightKey);
                if (copyScalingSpriteToOverlay != false) _output.Write(2, copyScalingSpriteToOverlay);
            }
        }
    }

    public class WorldBuildingDragPoint : DragPoint
    {
        /// <summary>
        /// Selector  
        /// </summary>
        [DefaultValue(null)]
        public BuildingSelector 	selector;

        /// <summary>
        /// Same scheme under outer key 3, where inner key 1 holds the BuildingSelector.
        /// </summary>
        private bool _wbase = false;
        
        public WorldBuildingDragPoint()
        {
        }
        
        public WorldBuildingDragPoint(ValvivexRoot root) : base(root)
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_wbase)
            {
                switch (_key)
                {
                    case 1: selector = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector)); break;
                    default: base.ReadKey(_key, _input); break;
                }
            }
            else if (_key == 3)
            {
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(3, this);
                _wbase = false;
            }
            else
            {
                if (selector != null) _output.Write(1, selector);
            }
        }
    }
}
