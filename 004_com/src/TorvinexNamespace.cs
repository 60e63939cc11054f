// BundleLoader imports the namespace "torvinex" ("using torvinex;"), but none of the types it
// uses are in it, so nothing else declares it. It is declared here, empty, so that the import
// resolves.
namespace torvinex
{
}
