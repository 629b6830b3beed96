/*
 * Authority kinds; casting them to int yields 1 or 2.
 */
namespace CrystalHelper.Enum
{
    // AC_Authority.AuthorityKind
    public enum Authority
    {
        ACGM = 1,
        CEO = 2
    }
}
