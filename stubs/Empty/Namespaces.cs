// Stand-in for namespaces src imports but takes nothing from (MyBox, ProBuilder2.Common, GAF, Assets.Scripts.Grid): one internal placeholder type each, so the namespace exists.
namespace MyBox
{
	internal static class NamespacePlaceholder { }
}

namespace ProBuilder2.Common
{
	internal static class NamespacePlaceholder { }
}

namespace GAF
{
	internal static class NamespacePlaceholder { }
}

namespace Assets.Scripts.Grid
{
	internal static class NamespacePlaceholder { }
}
