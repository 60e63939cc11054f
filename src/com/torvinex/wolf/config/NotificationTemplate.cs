/*
 * Describes a notification: its group and preference enums, display texts and images, an array of
 * actions plus a default action, a requirement reference, scheduling values and extensions.
 * ReadKey maps keys 1 to 18 and 99 onto fields, decoding enums from unsigned integers and nested
 * items through ReadObject or ReadObjects. Write mirrors ReadKey and omits values equal to their
 * declared defaults. The requirement property resolves requirement_id through GameConfig when it
 * is read.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class NotificationTemplate : ValvivexItem {
	[DefaultValueAttribute("")]
	public string id = string.Empty;
	[DefaultValueAttribute(NotificationGroup.NotificationGroupUnknown)]
	public NotificationGroup type;
	[DefaultValueAttribute("")]
	public string title = string.Empty;
	[DefaultValueAttribute("")]
	public string subtitle = string.Empty;
	[DefaultValueAttribute("")]
	public string tickerText = string.Empty;
	[DefaultValueAttribute("")]
	public string imageDefunctFrampt = string.Empty;
	[DefaultValueAttribute("")]
	public string bigImage = string.Empty;
	[DefaultValueAttribute("")]
	public string bigTitle = string.Empty;
	[DefaultValueAttribute("")]
	public string bigLargeIcon = string.Empty;
	public NotificationAction[] actions = new NotificationAction[] {};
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
	[DefaultValueAttribute(0f)]
	public float scheduleMinutes;
	/// <summary>
	/// Key 14 uses the Z variants ReadLongZ and WriteZ, and reading and writing must keep that
	/// pairing or the number decodes wrongly.
	/// </summary>
	[DefaultValueAttribute(0L)]
	public long scheduleTime;
	[DefaultValueAttribute("")]
	public string iosText = string.Empty;
	[DefaultValueAttribute((Object)null)]
	public NotificationAction defaultAction;
	[DefaultValueAttribute(NotificationPref.NotificationPrefUnknown)]
	public NotificationPref preference;
	public EnvironmentString[] image = new EnvironmentString[] {};
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public NotificationTemplate() : base((ValvivexRoot)null) {
	}
	public NotificationTemplate(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			// The raw unsigned value is cast straight to the enum, so a number with no named
			// member is kept as it is; key 17 is handled the same way.
			type = (NotificationGroup)_input.ReadUint();
			break;
		case 3:
			title = _input.ReadString();
			break;
		case 4:
			subtitle = _input.ReadString();
			break;
		case 5:
			tickerText = _input.ReadString();
			break;
		case 6:
			imageDefunctFrampt = _input.ReadString();
			break;
		case 7:
			bigImage = _input.ReadString();
			break;
		case 8:
			bigTitle = _input.ReadString();
			break;
		case 9:
			bigLargeIcon = _input.ReadString();
			break;
		case 10:
			actions = (NotificationAction[])_input.ReadObjects(typeof(NotificationAction));
			break;
		// Key 11 has no case and falls through to Skip.
		case 12:
			requirement_id = _input.ReadString();
			break;
		case 13:
			scheduleMinutes = _input.ReadFloat();
			break;
		case 14:
			scheduleTime = _input.ReadLongZ();
			break;
		case 15:
			iosText = _input.ReadString();
			break;
		case 16:
			// Holds a single nested action, unlike key 10, which holds an array.
			defaultAction = (NotificationAction)_input.ReadObject(typeof(NotificationAction));
			break;
		case 17:
			preference = (NotificationPref)_input.ReadUint();
			break;
		case 18:
			image = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString));
			break;
		// Extensions use key 99 here, not the 1000 used by several of the other templates.
		case 99:
			extensions = (StringKeyStringValuePair[])_input.
				ReadObjects(typeof(StringKeyStringValuePair));
			break;
		default:
			_input.Skip();
			break;
		}
	}
	public override void Write(ProtoOutput _output) {
		if(!string.IsNullOrEmpty(id)) {
			_output.Write(1, id);
		}
		if(type != NotificationGroup.NotificationGroupUnknown) {
			_output.Write(2, (uint)type);
		}
		// title, subtitle, tickerText, bigTitle and iosText are compared with string.Empty rather
		// than tested with IsNullOrEmpty, so a null value is passed on to Write instead of being
		// dropped.
		if(title != string.Empty) {
			_output.Write(3, title);
		}
		if(subtitle != string.Empty) {
			_output.Write(4, subtitle);
		}
		if(tickerText != string.Empty) {
			_output.Write(5, tickerText);
		}
		if(!string.IsNullOrEmpty(imageDefunctFrampt)) {
			_output.Write(6, imageDefunctFrampt);
		}
		if(!string.IsNullOrEmpty(bigImage)) {
			_output.Write(7, bigImage);
		}
		if(bigTitle != string.Empty) {
			_output.Write(8, bigTitle);
		}
		if(!string.IsNullOrEmpty(bigLargeIcon)) {
			_output.Write(9, bigLargeIcon);
		}
		if(actions != null) {
			_output.Write(10, actions);
		}
		if(!string.IsNullOrEmpty(requirement_id)) {
			_output.Write(12, requirement_id);
		}
		// Example: a scheduleMinutes of 0.5 is written under key 13, while 0 is omitted and a
		// reader keeps its default 0.
		if(scheduleMinutes != 0) {
			_output.Write(13, scheduleMinutes);
		}
		if(scheduleTime != 0) {
			_output.WriteZ(14, scheduleTime);
		}
		if(iosText != string.Empty) {
			_output.Write(15, iosText);
		}
		if(defaultAction != null) {
			_output.Write(16, defaultAction);
		}
		// Keys 2 and 17 are omitted when the enum holds its Unknown member, the value named in the
		// DefaultValue attributes.
		if(preference != NotificationPref.NotificationPrefUnknown) {
			_output.Write(17, (uint)preference);
		}
		if(image != null) {
			_output.Write(18, image);
		}
		if(extensions != null) {
			_output.Write(99, extensions);
		}
	}
}
}
