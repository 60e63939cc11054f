// UpgradedBuildingDialog and UpgradedTroopDialog import com.torvinex.wolf.server, but none of the
// types they use are in it, so nothing else declares it. It is declared here, empty, so that the
// imports resolve.
namespace com.torvinex.wolf.server
{
}
