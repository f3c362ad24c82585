// Namespaces that files of lib.ui name in their using directives but take nothing from.
namespace lib.common {}
namespace lib.shared {}
namespace lib.rpt {}
namespace lib.svc {}
namespace lib.table {}
namespace lib.resource {}
namespace lib.ui.app {}
namespace lib.ui.config {}
namespace lib.ui.template {}
namespace lib.ui.valueobj {}
