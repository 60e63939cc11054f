// FlagCreatorDialog imports com.torvinex.wolf.tabs, ProjectDialog and AllianceProjectContextMenu
// com.torvinex.tween and com.torvinex.wolf.util, and AllianceProjectContributionGridEntry
// com.torvinex.packets, but none of the types they use are in those namespaces, so nothing else
// declares them. They are declared here, empty, so that the imports resolve.
namespace com.torvinex.wolf.tabs
{
}

namespace com.torvinex.tween
{
}

namespace com.torvinex.wolf.util
{
}

namespace com.torvinex.packets
{
}
