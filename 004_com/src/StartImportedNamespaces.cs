// Session imports com.torvinex.wolf.remote, com.torvinex.rpc.valvivex and com.torvinex.commslib,
// UserCampaign imports com.torvinex.wolf.rest and EmailAccessDialog com.torvinex.tools, but none
// of the types they use are in those namespaces, so nothing else declares them. They are declared
// here, empty, so that the imports resolve.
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
