// The battle files import these namespaces ("using com.torvinex.wolf.location;" and so on), but
// none of the types they use are in them, so nothing else declares them. They are declared here,
// empty, so that the imports resolve: the result panels import location, services,
// services.rpc, infra and utils; the post-battle XP dialog requirements; the world setups utils,
// photon, rpc and serialization; the world view leaderboards, presence and storefront; the entity
// stat settings CombatModel.
namespace com.torvinex.wolf.location
{
}

namespace com.torvinex.wolf.services
{
}

namespace com.torvinex.wolf.services.rpc
{
}

namespace com.torvinex.wolf.infra
{
}

namespace com.torvinex.wolf.utils
{
}

namespace com.torvinex.wolf.requirements
{
}

namespace com.torvinex.wolf.photon
{
}

namespace com.torvinex.wolf.rpc
{
}

namespace com.torvinex.wolf.serialization
{
}

namespace com.torvinex.wolf.CombatModel
{
}

namespace com.torvinex.leaderboards
{
}

namespace com.torvinex.presence
{
}

namespace com.torvinex.storefront
{
}
