// Stand-in for the namespaces of two plug-ins (MiniJSON, Stan's Assets UnionAssets.FLE), not the real libraries.
// src imports them without using any of their types, so they only need to exist.
namespace MiniJSON
{
}

namespace UnionAssets.FLE
{
}
