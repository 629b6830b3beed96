/*
 * One client branch: codes, English and Arabic names, phone, its database and data-center folder
 * names, logo and visibility. LoginTests reads DatabaseName and Arabic_Name from the GetBranches
 * JSON by these exact names.
 */
namespace Models.Authorization_Net.SecurityDTO
{
    public class BranchModel
    {
        public int BranchCode { get; set; }
        public int ClientCode { get; set; }
        public string Name { get; set; }
        public string NameAr { get; set; }
        public string Arabic_Name { get; set; }
        public string ShortName { get; set; }
        public string MobilePhone { get; set; }
        public string DatabaseName { get; set; }
        public string DCenterFolderName { get; set; }
        public string Logo { get; set; }
        public bool IsVisible { get; set; }
    }
}
