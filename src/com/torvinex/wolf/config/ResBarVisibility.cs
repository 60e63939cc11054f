/*
 * Serializes a resource type paired with a requirement id, and resolves that id to a
 * RequirementTemplate through the GameConfig database. It derives from ValvivexItem, so its keys
 * are flat with no nested block or _wbase flag.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResBarVisibility : ValvivexItem
	{
		[DefaultValue(ResourceType.NA)] public ResourceType type;
		[DefaultValue("")] public string requirement_id = string.Empty;
		
		private RequirementTemplate _requirement;
		
		public ResBarVisibility() : base(null)
		{
		}

		public ResBarVisibility(ValvivexRoot root) : base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public RequirementTemplate requirement {
			get {
				// The requirement is fetched again only when _IsPropertyDirty flags the cached
				// value for requirement_id.
				if (_IsPropertyDirty(_requirement, requirement_id)) {
					_requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
				}
			
				return _requirement;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					type = (ResourceType) _input.ReadUint();
					break;
				case 2:
					requirement_id = _input.ReadString();
					break;
				// Unknown keys are skipped rather than rejected, so extra fields in the input are
				// ignored.
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (type != 0) {
				_output.Write(1u, (uint) type);
			}
			
			if (!string.IsNullOrEmpty(requirement_id)) {
				_output.Write(2u, requirement_id);
			}
		}
	}
}
