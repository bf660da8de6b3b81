// Stand-in for outside libraries that the game only names in `using` directives and never calls (Prime31, Mad Level Manager, MiniJSON and others, not available here).
namespace Prime31 { internal static class NamespaceMarker { } }

namespace MadLevelManager { internal static class NamespaceMarker { } }

namespace MiniJSON { internal static class NamespaceMarker { } }

namespace WCFUtil { internal static class NamespaceMarker { } }

namespace Com.Scores.Ads { internal static class NamespaceMarker { } }

namespace Com.Scheduler { internal static class NamespaceMarker { } }

namespace Core.AnalyticsDispatcher { internal static class NamespaceMarker { } }

namespace GarmeNix.Mining.Shop { internal static class NamespaceMarker { } }

namespace DeveloperConsoleCommands { internal static class NamespaceMarker { } }
