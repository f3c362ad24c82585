// Namespaces that files of lib.ui name in their using directives but take nothing from.
namespace lib.svc
{
}

namespace lib.table
{
}
