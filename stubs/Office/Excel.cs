// Stands in for the Excel interop assembly (Microsoft.Office.Interop.Excel), which no NuGet
// package serves: only the type names ParameterListForm's open handler casts to. Excel itself
// cannot be started here (Type.GetTypeFromProgID throws on Mono), so that branch ends in the
// form's own message.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application { }
    public interface Workbooks { }
    public interface Workbook { }
    public interface Sheets { }
    public interface Worksheet { }
    public interface Range { }
}
