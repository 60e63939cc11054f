/*
 * Serializes a requirement that names an alliance project by id, kept in a nested entry under key
 * 8 after the base fields. The project property turns that id into an AllianceProjectTemplate
 * through the GameConfig database when read.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class AllianceProjectRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string project_id = string.Empty;
		
		private AllianceProjectTemplate _project;
		
		private bool _wbase = false;
		
		public AllianceProjectRequirement()
		{
		}

		public AllianceProjectRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		/// <summary>
		/// Kept out of JSON, so only project_id is stored; the getter fetches the template again
		/// when _IsPropertyDirty flags the cached value for the current id.
		/// </summary>
		[JsonIgnoreAttribute]
		public AllianceProjectTemplate project {
			get {
				if (_IsPropertyDirty(_project, project_id)) {
					_project = GetDb<GameConfig>().GetAllianceProjectById(project_id);
				}
			
				return _project;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								project_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 8) {
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(8u, this);
				_wbase = false;
				return;
			}
			
			// A null or empty id is not written, so a reader keeps the string.Empty default.
			if (!string.IsNullOrEmpty(project_id)) {
				_output.Write(1u, project_id);
			}
		}
	}
}
