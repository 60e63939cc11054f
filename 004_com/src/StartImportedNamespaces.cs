// Session imports com.torvinex.wolf.remote, com.torvinex.rpc.valvivex and com.torvinex.commslib,
// UserCampaign imports com.torvinex.wolf.rest and EmailAccessDialog com.torvinex.tools, but none
// of the types they use are in those namespaces, so nothing else declares them. They are declared
// here, empty, so that the imports resolve. So are com.torvinex.asset (SceneTransitions and
// OfflineLogin), com.torvinex.combat (OfflineLogin), com.torvinex.view (WorkshopPrompt),
// com.torvinex.wolf.config.unit (BioInfoBox and BasicToolTip) and com.torvinex.wolf.prototypes
// (TroopSelectorDraggableTroop and ShuttleWidget), for the same reason.
namespace com.torvinex.wolf.remote
{
}

namespace com.torvinex.rpc.valvivex
{
}

namespace com.torvinex.commslib
{
}

namespace com.torvinex.wolf.rest
{
}

namespace com.torvinex.tools
{
}

namespace com.torvinex.asset
{
}

namespace com.torvinex.combat
{
}

namespace com.torvinex.view
{
}

namespace com.torvinex.wolf.config.unit
{
}

namespace com.torvinex.wolf.prototypes
{
}
