/*
 * Decodes and encodes a family of action records that share one layout: a concrete action keeps
 * its own fields inside a single nested field whose number names the action type. ReadAndCreate
 * scans the record's headers for the first such number, builds the matching subclass, rewinds to a
 * checkpoint and reads the whole record into it. Subclasses pass any key they do not own to
 * ReadKey here, and call Write here before emitting their nested field.
 */
using UnityEngine;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Has no data fields; the parameterless constructor passes a null root, and ReadAndCreate
	/// builds every instance through parameterless constructors.
	/// </summary>
	public class BaseAction : ValvivexItem, DerivedValvivexItem
	{
		public BaseAction() : base(null)
		{
		}
		
		public BaseAction(ValvivexRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Fallback for keys a subclass does not claim: for each action type number from 10 to 57,
		/// except 30 and 43, ReadObject reads the nested record into this same object, and every
		/// other key is skipped. For example, key 40 reaching a class other than
		/// DemonstrateDragAction is still read instead of being left in the stream.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 10:
				_input.ReadObject (this);
				break;
			case 11:
				_input.ReadObject (this);
				break;
			case 12:
				_input.ReadObject (this);
				break;
			case 13:
				_input.ReadObject (this);
				break;
			case 14:
				_input.ReadObject (this);
				break;
			case 15:
				_input.ReadObject (this);
				break;
			case 16:
				_input.ReadObject (this);
				break;
			case 17:
				_input.ReadObject (this);
				break;
			case 18:
				_input.ReadObject (this);
				break;
			case 19:
				_input.ReadObject (this);
				break;
			case 20:
				_input.ReadObject (this);
				break;
			case 21:
				_input.ReadObject (this);
				break;
			case 22:
				_input.ReadObject (this);
				break;
			case 23:
				_input.ReadObject (this);
				break;
			case 24:
				_input.ReadObject (this);
				break;
			case 25:
				_input.ReadObject (this);
				break;
			case 26:
				_input.ReadObject (this);
				break;
			case 27:
				_input.ReadObject (this);
				break;
			case 28:
				_input.ReadObject (this);
				break;
			case 29:
				_input.ReadObject (this);
				break;
			case 31:
				_input.ReadObject (this);
				break;
			case 32:
				_input.ReadObject (this);
				break;
			case 33:
				_input.ReadObject (this);
				break;
			case 34:
				_input.ReadObject (this);
				break;
			case 35:
				_input.ReadObject (this);
				break;
			case 36:
				_input.ReadObject (this);
				break;
			case 37:
				_input.ReadObject (this);
				break;
			case 38:
				_input.ReadObject (this);
				break;
			case 39:
				_input.ReadObject (this);
				break;
			case 40:
				_input.ReadObject (this);
				break;
			case 41:
				_input.ReadObject (this);
				break;
			case 42:
				_input.ReadObject (this);
				break;
			case 44:
				_input.ReadObject (this);
				break;
			case 45:
				_input.ReadObject (this);
				break;
			case 46:
				_input.ReadObject (this);
				break;
			case 47:
				_input.ReadObject (this);
				break;
			case 48:
				_input.ReadObject (this);
				break;
			case 49:
				_input.ReadObject (this);
				break;
			case 50:
				_input.ReadObject (this);
				break;
			case 51:
				_input.ReadObject (this);
				break;
			case 52:
				_input.ReadObject (this);
				break;
			case 53:
				_input.ReadObject (this);
				break;
			case 54:
				_input.ReadObject (this);
				break;
			case 55:
				_input.ReadObject (this);
				break;
			case 56:
				_input.ReadObject (this);
				break;
			case 57:
				_input.ReadObject (this);
				break;
			// Keys 30 and 43 and numbers outside 10 to 57 are skipped so decoding can move on to
			// the next header.
			default:
				_input.Skip ();
				break;
			}
		}
		
		/// <summary>
		/// Chooses the concrete type from the first field number it recognises. For headers 99 then
		/// 40, field 99 is skipped, the scan stops at 40, and a DemonstrateDragAction is read from
		/// the whole record; if header 0 comes first, a plain BaseAction is returned.
		/// </summary>
		public static BaseAction ReadAndCreate(ProtoInput _input)
		{
			// Marks the record start so that fields read or skipped during the type scan can be
			// read again into the chosen instance.
			ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint ();
			BaseAction result = null;
			while(result == null)
			{
				// The loop reads headers only; once a case assigns result, the matching field's
				// payload is left unread and the loop ends.
				var _t = _input.ReadFieldHeader();
				// Header 0 ends the scan, which is how an empty record, or one with no known type
				// number, is detected.
				if(_t == 0)
				{
					break;
				}
				switch(_t)
				{
				case 10:
					result = new HighlightUiAction();
					break;
				case 11:
					result = new HighlightBuildingAction();
					break;
				case 12:
					result = new PromptAction();
					break;
				case 13:
					result = new SetSwitchAction();
					break;
				case 14:
					result = new GotoHomeworldAction();
					break;
				case 15:
					result = new GotoCampaignAction();
					break;
				case 16:
					result = new SetHudAction();
					break;
				case 17:
					result = new WorldAbilityAction();
					break;
				case 18:
					result = new WorldVariableAction();
					break;
				case 19:
					result = new WorldWaitAction();
					break;
				case 20:
					result = new WorldPauseAction();
					break;
				case 21:
					result = new PanCameraAction();
					break;
				case 22:
					result = new LockCameraAction();
					break;
				case 23:
					result = new ShakeCameraAction();
					break;
				case 24:
					result = new HighlightWorldAction();
					break;
				case 25:
					result = new OpenDialogAction();
					break;
				case 26:
					result = new WorldGameEventAction();
					break;
				case 27:
					result = new AddUiPrefabAction();
					break;
				case 28:
					result = new SetDeployZone();
					break;
				case 29:
					result = new ZoomCameraAction();
					break;
				case 31:
					result = new WaitAction();
					break;
				case 32:
					result = new InvalidateContextAction();
					break;
				case 33:
					result = new RemoveUiPrefabAction();
					break;
				case 34:
					result = new ActivateUiAction();
					break;
				case 35:
					result = new ManaAction();
					break;
				case 36:
					result = new CloseDialogAction();
					break;
				case 37:
					result = new ShowNewsFeedStoryAction();
					break;
				case 38:
					result = new GotoShopAction();
					break;
				case 39:
					result = new AnalyticAction();
					break;
				case 40:
					result = new DemonstrateDragAction();
					break;
				case 41:
					result = new GotoWorldMapAction();
					break;
				case 42:
					result = new UseBoostAction();
					break;
				case 44:
					result = new WorldBattleParamsAction();
					break;
				case 45:
					result = new SetTroopSelectionAction();
					break;
				case 46:
					result = new RandomNameAction();
					break;
				case 47:
					result = new EndBattleAction();
					break;
				case 48:
					result = new AskForPushPermissionAction();
					break;
				case 49:
					result = new GotoURLAction();
					break;
				case 50:
					result = new StoreDirectionAction();
					break;
				case 51:
					result = new FakeBattleTimeAction();
					break;
				case 52:
					result = new ShowReplayAction();
					break;
				case 53:
					result = new SpawnCanvasEnvironmentalVfxAction();
					break;
				case 54:
					result = new DialogueAction();
					break;
				case 55:
					result = new StartBattleAction();
					break;
				case 56:
					result = new WorldDeployTroopAction();
					break;
				case 57:
					result = new ClaimTutorialGiftAction();
					break;
				// Unknown numbers, including 30 and 43, are skipped so the scan can reach a later
				// type field.
				default:
					_input.Skip();
					break;
				}
			}
			
			// Falls back to a plain BaseAction so callers never receive null, even for an empty
			// record.
			if(result == null)
			{
				result = new BaseAction();
			}
			
			// Rewinding must come before ReadObject; without it, the fields before the type field
			// and the type field's own payload would be missing from the result.
			_input.RestoreCheckpoint(_checkpoint);
			_input.ReadObject(result);
			return result;
		}
		
		/// <summary>
		/// Writes nothing, so a plain BaseAction encodes as an empty record; subclasses call it
		/// first and then add their nested field.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
		}
	}
}
