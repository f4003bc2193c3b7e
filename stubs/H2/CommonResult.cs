// Stands in for H2.Global.CommonResult of the maker's data-access library H2: the outcome of an operation.
namespace H2.Global
{
    public class CommonResult
    {
    }
}
