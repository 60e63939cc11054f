// Files of the game import these namespaces ("using com.torvinex.wolf.location;" and so on),
// but none of the types they use are in them, so nothing else declares them. They are declared
// here, empty, so that the imports resolve.

namespace Boomlagoon.JSON
{
}

namespace com.ea.wolf.runtimeconfig
{
}

namespace com.torvinex.asset
{
}

namespace com.torvinex.combat
{
}

namespace com.torvinex.commslib
{
}

namespace com.torvinex.leaderboards
{
}

namespace com.torvinex.net.config
{
}

namespace com.torvinex.presence
{
}

namespace com.torvinex.rpc.valvivex
{
}

namespace com.torvinex.shared.config
{
}

namespace com.torvinex.storefront
{
}

namespace com.torvinex.tools
{
}

namespace com.torvinex.view
{
}

namespace com.torvinex.wolf.@event
{
}

namespace com.torvinex.wolf.CombatModel
{
}

namespace com.torvinex.wolf.common
{
}

namespace com.torvinex.wolf.config.unit
{
}

namespace com.torvinex.wolf.infra
{
}

namespace com.torvinex.wolf.location
{
}

namespace com.torvinex.wolf.photon
{
}

namespace com.torvinex.wolf.prototypes
{
}

namespace com.torvinex.wolf.remote
{
}

namespace com.torvinex.wolf.requirements
{
}

namespace com.torvinex.wolf.rest
{
}

namespace com.torvinex.wolf.rpc
{
}

namespace com.torvinex.wolf.serialization
{
}

namespace com.torvinex.wolf.server
{
}

namespace com.torvinex.wolf.services
{
}

namespace com.torvinex.wolf.services.rpc
{
}

namespace com.torvinex.wolf.utils
{
}

namespace SA.Common.Unity
{
}

namespace SA.Pooling
{
}

namespace torvinex
{
}

namespace TorviNex.ComponentBuilding
{
}

namespace Torvinex.Core
{
}

namespace Torvinex.Logging
{
}

namespace TorviNex.Stats
{
}

namespace UnityCode.AssetLoader
{
}
