using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** Attachment Socket Template, Data describing a single Attachment Socket*/
public class AttachmentSocketTemplate : ValvivexItem {

    /** ID of the attached attachment */
    // Field number:   1
    [DefaultValue("")]
    public string attachment_id = string.Empty;
    /// <summary>
    /// Cached attachment resolved from attachment_id, refreshed when the id no longer matches.
    /// </summary>
    private AttachmentTemplate _attachment;

    /** the socket name, e.g. the name of the bone where the attachment is to be attached */
    // Field number:   2
    [DefaultValue("")]
    public string socketName = string.Empty;


    /** Construct empty instance*/
    public AttachmentSocketTemplate() : base(null) {}

    /** Construct instance with root pointer */
    public AttachmentSocketTemplate(ValvivexRoot root) : base(root) {}


    /** ID of the attached attachment */
    [JsonIgnore]
    public AttachmentTemplate attachment {
      get {
        // An empty attachment_id is still passed to the lookup; what it returns is up to
        // GameConfig.
        if(_IsPropertyDirty(_attachment, attachment_id)) {
          _attachment = GetDb<GameConfig>().GetAttachmentById(attachment_id);
        }

        return _attachment;
      }
    }


    /// <summary>
    /// Unknown keys are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          attachment_id = _input.ReadString();
          break;
        case 2:
          socketName = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Empty strings are omitted and read back as string.Empty.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(attachment_id)) {
        _output.Write(1u, attachment_id);
      }

      if(!string.IsNullOrEmpty(socketName)) {
        _output.Write(2u, socketName);
      }
    }
  }
}
