/*
 * Two report classes declared without members, so they carry no data.
 */
namespace CrystalHelper.Model
{
    public class ReportQueryString
    {
    }

    public class CrystalReportModel
    {
    }
}
