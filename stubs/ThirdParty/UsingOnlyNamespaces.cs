// SDK stand-ins (stubs/ThirdParty): own code.
// Stands in for the outside libraries the game names only in `using` lines and never otherwise uses: Cakeslice
// (outline effect), Com.PelsaNix.MagicDownload, Com.PelsaNix.GarralinNetworking, Com.Scheduler,
// Com.HitItRich.Feature.IncentivizedAd, CrmConnector and Series. A C# namespace exists only when a type is in it, so
// each holds one internal, empty placeholder type (invisible to the game) and nothing more.

namespace Cakeslice
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Com.PelsaNix.MagicDownload
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Com.PelsaNix.GarralinNetworking
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Com.Scheduler
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Com.HitItRich.Feature.IncentivizedAd
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace CrmConnector
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Series
{
	internal static class NamespacePlaceholder
	{
	}
}
