// The namespace UIViewInterfaceFileUploadProcess names in its usings; none of its types is used
// there (the file-name templates are lib.convert.TemplateConvertor's).
namespace lib.ui.template
{
}
