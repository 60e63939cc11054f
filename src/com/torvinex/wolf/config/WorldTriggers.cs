/*
 * Defines WorldEvent and its subclasses, each event kind stored as a nested message under its own
 * tag from 5 to 12. On write, a subclass first writes the empty base part and then writes itself
 * under its tag; the nested call sees _wbase set and emits the subclass fields. Reading goes
 * through ReadAndCreate, which scans ahead for the tag to choose the subclass, rewinds and reads
 * the whole message into the new instance. Inside, the matching tag sets _wbase again so the
 * nested keys fill the subclass fields. The flag is cleared after each nested call.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    trigger generic events
    */
    [Serializable]
    public class WorldEvent: ValvivexItem, DerivedValvivexItem {
        public WorldEvent(): base(null) {}
        
        public WorldEvent(ValvivexRoot root): base(root) {}
        
        /// <summary>
        /// Keys 5 to 12 are the subclass tags, and here each nested message is read into this same
        /// object. For a plain WorldEvent, or for a subclass meeting a tag that is not its own, the
        /// nested fields then arrive with _wbase false and end in the default Skip.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 5:
                _input.ReadObject(this);
                break;
            case 6:
                _input.ReadObject(this);
                break;
            case 7:
                _input.ReadObject(this);
                break;
            case 8:
                _input.ReadObject(this);
                break;
            case 9:
                _input.ReadObject(this);
                break;
            case 10:
                _input.ReadObject(this);
                break;
            case 11:
                _input.ReadObject(this);
                break;
            case 12:
                _input.ReadObject(this);
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        /// <summary>
        /// Chooses the concrete event class from the first type tag found and returns it fully
        /// read. For example, a message holding key 8 yields a WorldDeployEvent, and one with no
        /// tag from 5 to 12 yields a plain WorldEvent.
        /// </summary>
        public static WorldEvent ReadAndCreate(ProtoInput _input){
            // Marks the start so that the fields skipped while scanning can be read again below.
            ProtoInput.CheckpointItem chkpt = _input.StartCheckPoint();
            WorldEvent event_ = null;
            while (null == event_) {
                int _key = _input.ReadFieldHeader();
                // A header of 0 ends the scan without a tag, and the fallback below then applies.
                if (_key == 0)	break;
                switch(_key) {
                case 5:
                    event_ = new WorldGameEvent();
                    break;
                case 6:
                    event_ = new WorldEntityEvent();
                    break;
                case 7:
                    event_ = new EvaluateContextEvent();
                    break;
                case 8:
                    event_ = new WorldDeployEvent();
                    break;
                case 9:
                    event_ = new WorldManaChangeEvent();
                    break;
                case 10:
                    event_ = new WorldBuildingCompleteEvent();
                    break;
                case 11:
                    event_ = new WorldTickEvent();
                    break;
                case 12:
                    event_ = new WorldBackFromBattleEvent();
                    break;
                default:
                    // Keys that are not type tags are skipped to reach the next header.
                    _input.Skip();
                    break;
                }
            }
            if (null==event_)
                event_ = new WorldEvent();
            // Rewinds to the checkpoint so ReadObject sees every field, including those skipped in
            // the scan and the tag itself.
            _input.RestoreCheckpoint(chkpt);
            _input.ReadObject(event_);
            return event_;
        }
        
        /// <summary>
        /// The base part carries no fields; subclasses call this first and then write themselves
        /// under their tag.
        /// </summary>
        public override void Write(ProtoOutput _output) {}
    }

    /** 
    back from battle event
    */
    [Serializable]
    public class WorldBackFromBattleEvent: WorldEvent {
        [DefaultValue(false)]
        public bool won =  false;
        /// <summary>
        /// Set only for the duration of the nested read or write, marking that keys now belong to
        /// this class rather than to the outer tag level.
        /// </summary>
        private bool _wbase =  false;
        public WorldBackFromBattleEvent() {}
        
        public WorldBackFromBattleEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            // Inside the nested message, key 1 is won and any other key goes to the base reader.
            if (_wbase) {
                switch (_key) {
                case 1:
                    won = _input.ReadBool();
                    break;
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==12){
                // Tag 12 opens the nested message that holds this class's fields, and the flag
                // makes the recursive ReadKey calls treat its keys as fields. For example, tag 12
                // wrapping key 1 = true sets won to true.
                _wbase = true;
                _input.ReadObject(this);
                // Cleared afterwards so that a later tag 12 at the outer level is again recognised
                // as a wrapper.
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// The outer call writes the base part, then this object under tag 12. The inner call, with
        /// the flag set, falls through and writes won only when it is true.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(12, this);
                _wbase = false;
                return;
            }
            if (won)
                _output.Write(1, won);
        }
    }

    /** 
    building complete event
    */
    [Serializable]
    public class WorldBuildingCompleteEvent: WorldEvent {
        /// <summary>
        /// The same wrapper flag as in WorldBackFromBattleEvent. This class has no fields of its
        /// own, so its nested message under tag 10 is empty when written.
        /// </summary>
        private bool _wbase =  false;
        public WorldBuildingCompleteEvent() {}
        
        public WorldBuildingCompleteEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            // With no fields of its own, every key inside the nested message is passed to the base
            // reader.
            if (_wbase) {
                switch (_key) {
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==10){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(10, this);
                _wbase = false;
                return;
            }
        }
    }

    /** 
    world tick event
    */
    [Serializable]
    public class WorldTickEvent: WorldEvent {
        /// <summary>
        /// Wrapper flag for tag 11; like the building event, this class writes an empty nested
        /// message.
        /// </summary>
        private bool _wbase =  false;
        public WorldTickEvent() {}
        
        public WorldTickEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==11){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(11, this);
                _wbase = false;
                return;
            }
        }
    }

    /** 
    deploying
    */
    [Serializable]
    public class WorldDeployEvent: WorldEvent {
        /// <summary>
        /// Read and written as an unsigned integer; False is the value Write leaves out.
        /// </summary>
        [DefaultValue(BooleanOrDontCare.False)]
        public BooleanOrDontCare isSpell =  0;
        [DefaultValue(false)]
        public bool worldBound =  false;
        private bool _wbase =  false;
        [DefaultValue("")]
        public string deployId =  string.Empty;
        public WorldDeployEvent() {}
        
        public WorldDeployEvent(ValvivexRoot root): base(root) {}
        
        /// <summary>
        /// Inside tag 8, keys 1 to 3 are isSpell, deployId and worldBound, and any other key goes
        /// to the base reader.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                case 1:
                    isSpell = (BooleanOrDontCare)_input.ReadUint();
                    break;
                case 2:
                    deployId = _input.ReadString();
                    break;
                case 3:
                    worldBound = _input.ReadBool();
                    break;
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==8){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Fields are written in key order 1, 2, 3, each skipped at its default: False, an empty
        /// string and false.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(8, this);
                _wbase = false;
                return;
            }
            if (isSpell != BooleanOrDontCare.False)
                _output.Write(1, (uint)isSpell);
            if (false == String.IsNullOrEmpty(deployId))
                _output.Write(2, deployId);
            if (worldBound)
                _output.Write(3, worldBound);
        }
    }

    /** 
    evaluation of requirement or effects, for the world or creature
    */
    [Serializable]
    public class EvaluateContextEvent: WorldEvent {
        /// <summary>
        /// Wrapper flag for tag 7; with no fields of its own, only the tag and an empty nested
        /// message are written.
        /// </summary>
        private bool _wbase =  false;
        public EvaluateContextEvent() {}
        
        public EvaluateContextEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==7){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(7, this);
                _wbase = false;
                return;
            }
        }
    }

    /** 
    change to mana
    */
    [Serializable]
    public class WorldManaChangeEvent: WorldEvent {
        /// <summary>
        /// Stays null unless key 1 appears in the tag 9 message, and Write omits it while it is
        /// null.
        /// </summary>
        [DefaultValue(null)]
        public IntRange newMana = null;
        private bool _wbase =  false;
        public WorldManaChangeEvent() {}
        
        public WorldManaChangeEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                case 1:
                    // Read as a nested IntRange object; a result of any other type becomes null
                    // through the as cast.
                    newMana = _input.ReadObject(typeof(IntRange)) as IntRange;
                    break;
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==9){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(9, this);
                _wbase = false;
                return;
            }
            if (null != newMana)
                _output.Write(1, newMana);
        }
    }

    /** 
    Global events
    */
    [Serializable]
    public class WorldGameEvent: WorldEvent {
        /// <summary>
        /// Sent as an unsigned integer; Init is the value Write leaves out, so an absent key 1
        /// keeps the initializer.
        /// </summary>
        [DefaultValue(WorldGameEventType.Init)]
        public WorldGameEventType type =  0;
        private bool _wbase =  false;
        public WorldGameEvent() {}
        
        public WorldGameEvent(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                case 1:
                    type = (WorldGameEventType)_input.ReadUint();
                    break;
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==5){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Tag 5 wraps the type field.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(5, this);
                _wbase = false;
                return;
            }
            if (type != WorldGameEventType.Init)
                _output.Write(1, (uint)type);
        }
    }

    /** 
    critter events
    */
    [Serializable]
    public class WorldEntityEvent: WorldEvent {
        /// <summary>
        /// Killed is the value Write omits; any other type is sent as key 1.
        /// </summary>
        [DefaultValue(EntityEventType.Killed)]
        public EntityEventType type =  0;
        [DefaultValue(null)]
        public EntitySelector selector = null;
        private bool _wbase =  false;
        public WorldEntityEvent() {}
        
        public WorldEntityEvent(ValvivexRoot root): base(root) {}
        
        /// <summary>
        /// Inside tag 6, key 1 is the event type and key 2 is a nested EntitySelector that may stay
        /// null.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input) {
            if (_wbase) {
                switch (_key) {
                case 1:
                    type = (EntityEventType)_input.ReadUint();
                    break;
                case 2:
                    selector = _input.ReadObject(typeof(EntitySelector)) as EntitySelector;
                    break;
                default:
                    base.ReadKey(_key, _input);
                    break;
                }
            } else if (_key==6){
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == _wbase){
                base.Write(_output);
                _wbase = true;
                _output.Write(6, this);
                _wbase = false;
                return;
            }
            // Inside the nested message the order is type, then selector when it is not null.
            if (type != EntityEventType.Killed)
                _output.Write(1, (uint)type);
            if (null != selector)
                _output.Write(2, selector);
        }
    }
}
