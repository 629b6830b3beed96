/*
 * Holds the fixed English reply for a lookup that finds no data.
 */
namespace Models.Authorization_Net.Resource
{
    public static class AuthorizationRes
    {
        public static string MsgNoDataExist => "No data exist";
    }
}
