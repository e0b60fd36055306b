namespace Library;

public partial class ExcelAction : CommonAction
{
}
