// The project's own namespaces that files only name in `using`.
namespace Session { }
namespace Loot { }
namespace SelveVioHelpers { }
namespace com.mvc.core { }
namespace com.mvc.views { }
namespace com.mvc.mapper { }
