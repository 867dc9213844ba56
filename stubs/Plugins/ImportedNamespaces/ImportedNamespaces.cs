// Stand-in for plug-in namespaces that src/ imports but takes nothing from: BestHTTP, I2
// Localization (I2.Loc), A* Pathfinding's bundled JsonFx (Pathfinding.Serialization.JsonFx,
// Pathfinding.JsonFx) and Prime31's P31.Extensions and P31.Serialization. A namespace exists in an
// assembly only through a type, so each holds one internal marker.
namespace BestHTTP
{
	internal static class NamespaceMarker
	{
	}
}

namespace I2.Loc
{
	internal static class NamespaceMarker
	{
	}
}

namespace Pathfinding.Serialization.JsonFx
{
	internal static class NamespaceMarker
	{
	}
}

namespace Pathfinding.JsonFx
{
	internal static class NamespaceMarker
	{
	}
}

namespace P31.Extensions
{
	internal static class NamespaceMarker
	{
	}
}

namespace P31.Serialization
{
	internal static class NamespaceMarker
	{
	}
}
