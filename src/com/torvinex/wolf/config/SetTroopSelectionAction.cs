/*
 * An action holding a list of troop class ids and a three-state resetClassList value, stored as
 * keys 1 and 2 of a nested block under tag 45. The validClassList property turns the ids into
 * TroopClass objects through GameConfig.GetTroopClassesList the first time it is read.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class SetTroopSelectionAction : BaseAction
	{
		private TroopClass[] _validClassList;
		[System.ComponentModel.DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare resetClassList = BooleanOrDontCare.DontCare;

		private bool _wbase;
		public string[] validClassList_id = new string[] { };

		public SetTroopSelectionAction()
		{
		}

		public SetTroopSelectionAction(ValvivexRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public TroopClass[] validClassList
		{
			get
			{
				// Built only while the cache is null. Once filled, later changes to
				// validClassList_id, including a new read, do not rebuild it.
				if (_validClassList == null)
				{
					_validClassList = GetDb<GameConfig>().GetTroopClassesList(validClassList_id);
				}
				return _validClassList;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						validClassList_id = _input.ReadStrings();
						break;
					case 2:
						// The raw unsigned value is cast to BooleanOrDontCare without range
						// checks.
						resetClassList = (BooleanOrDontCare)_input.ReadUint();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 45)
			{
				this._wbase = true;
				_input.ReadObject(this);
				this._wbase = false;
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
				this._wbase = true;
				_output.Write(45, this);
				this._wbase = false;
			}
			else
			{
				// The id array is written on every call, even when empty. resetClassList is left
				// out when it is DontCare, its initial value.
				_output.Write(1, validClassList_id);
				if (resetClassList != BooleanOrDontCare.DontCare)
				{
					_output.Write(2, (uint)resetClassList);
				}
			}
		}
	}
}
