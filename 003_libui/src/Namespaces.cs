// Namespaces that the first commit's lib.ui files name in using directives, though none of the
// types they use lives in them.
namespace lib.common {}
namespace lib.shared {}
namespace lib.rpt {}
namespace lib.ui.config {}
namespace lib.resource {}
namespace lib.ui.valueobj {}
namespace lib.ui.app {}
