/*
 * Defines perks as a base PerkTemplate (id, requirement reference, extensions) and a
 * ValueModifierPerk subtype that adds a modifier type and a float value. The subtype's own fields
 * go in a nested section under key 3. ReadAndCreate looks ahead for that key to choose which class
 * to build before reading the data. In the subtype, the _wbase flag tells ReadKey and Write
 * whether they are handling the outer base keys or the nested key 3 section.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PerkTemplate : ValvivexItem, DerivedValvivexItem {
	[DefaultValueAttribute("")]
	public string id = string.Empty;
	[DefaultValueAttribute("")]
	public string requirement_id = string.Empty;
	private RequirementTemplate _requirement;
	[JsonIgnoreAttribute]
	public RequirementTemplate requirement { 
		get { 
			if(_IsPropertyDirty(_requirement, requirement_id)) {
				_requirement = GetDb<GameConfig>().
					GetRequirementById(requirement_id);
			}
			return _requirement;
		}
	}
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public PerkTemplate() : base((ValvivexRoot)null) {
	}
	public PerkTemplate(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			requirement_id = _input.ReadString();
			break;
		case 3:
			_input.ReadObject(this);
			break;
		case 100:
			extensions = (StringKeyStringValuePair[])_input.
				ReadObjects(typeof(StringKeyStringValuePair));
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// Scans field headers from a checkpoint until key 3 appears or a header of 0 ends the input,
	/// then rewinds and reads the whole record into the chosen object. Example: headers 1, 2, 3
	/// produce a ValueModifierPerk, while headers 1, 100, 0 produce a plain PerkTemplate.
	/// </summary>
	public static PerkTemplate ReadAndCreate(ProtoInput _input) {
		var checkpoint = _input.StartCheckPoint();
		PerkTemplate target = null;
		while(target == null) {
			var keyGroup = _input.ReadFieldHeader();
			if(keyGroup == 0) {
				break;
			}
			switch(keyGroup) {
			case 3:
				target = new ValueModifierPerk();
				break;
			default:
				_input.Skip();
				break;
			}
		}
		if(target == null) {
			target = new PerkTemplate();
		}
		// The rewind is needed because the scan has already consumed headers and skipped values
		// that the real read requires.
		_input.RestoreCheckpoint(checkpoint);
		_input.ReadObject(target);
		return target;
	}
	public override void Write(ProtoOutput _output) {
		if(!string.IsNullOrEmpty(id)) {
			_output.Write(1, id);
		}
		if(!string.IsNullOrEmpty(requirement_id)) {
			_output.Write(2, requirement_id);
		}
		if(extensions != null) {
			_output.Write(100, extensions);
		}
	}
}
public partial class ValueModifierPerk : PerkTemplate {
	[DefaultValueAttribute(PerkModifierType.Unassigned)]
	public PerkModifierType perkType;
	[DefaultValueAttribute(0f)]
	public float value;
	public ValueModifierPerk() {
	}
	public ValueModifierPerk(ValvivexRoot root) : base(root) {
	}
	/// <summary>
	/// True only while the nested key 3 section is being read or written, and reset afterwards so
	/// later keys are treated as base keys again.
	/// </summary>
	bool _wbase;
	/// <summary>
	/// Outside the nested section, key 3 opens it; inside it, keys 1 and 2 mean perkType and value
	/// rather than the base id and requirement_id, and other keys go to the base.
	/// </summary>
	protected override void ReadKey(int _key, ProtoInput _input) {
		if(_wbase) {
			switch(_key) {
			case 1:
				perkType = (PerkModifierType)_input.ReadUint();
				break;
			case 2:
				value = _input.ReadFloat();
				break;
			default:
				base.ReadKey(_key, _input);
				break;
			}
		}else if(_key == 3) {
			_wbase = true;
			_input.ReadObject(this);
			_wbase = false;
		}else {
			base.ReadKey(_key, _input);
		}
	}
	/// <summary>
	/// Writes the base keys first, then writes the object itself as key 3, and the recursive Write
	/// call sees _wbase set and emits only perkType and value. Key 3 is written unconditionally,
	/// and it is the marker ReadAndCreate looks for.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		if(_wbase == false) {
			base.Write(_output);
			_wbase = true;
			_output.Write(3, this);
			_wbase = false;
		}else {
			if(perkType != PerkModifierType.Unassigned) {
				_output.Write(1, (uint)perkType);
			}
			if(value != 0) {
				_output.Write(2, value);
			}
		}
	}
}
}
