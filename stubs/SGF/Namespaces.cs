// Stand-in for the SGF namespaces that the game only names in `using` (Slicol Tang's SGF framework, not available here).
namespace SGF.Store { internal static class NamespaceMarker { } }

namespace SGF.File { internal static class NamespaceMarker { } }

namespace SGF.Extension { internal static class NamespaceMarker { } }
