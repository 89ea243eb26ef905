/*
 * Declares database operations: applying migrations, then opening or closing the connection.
 */
namespace Obrolia.Tools.Utils.Interfaces.Wrappers
{
    public interface IDatabaseFacadeWrapper
    {
        void Migrate();
        void OpenConnection();
        void CloseConnection();
    }
}
