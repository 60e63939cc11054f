// Stand-in for Boomlagoon JSON (outside code): the namespace only, declared empty, since
// TechniqueUpgradeSparkSelect imports it and calls nothing of the library.
namespace Boomlagoon.JSON
{
}
