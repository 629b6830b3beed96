// Stand-in for System.DirectoryServices.AccountManagement where the build is not on Windows: Mono has no such
// assembly, and Windows machine or domain sign-in cannot be had here. It refuses every credential.
namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType)
        {
        }

        public bool ValidateCredentials(string userName, string password) => false;

        public void Dispose()
        {
        }
    }
}
