// Stand-in for the third-party PasswordManagerAccess library (not served): the SQLite access a Sticky Password client is given.
namespace PasswordManagerAccess.StickyPassword
{
    public interface ISqliteProvider
    {
        void Close();

        void Open(byte[] db);

        IEnumerable<object[]> Query(string sql);
    }
}
