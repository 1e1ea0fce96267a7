/*
 * Contract for obtaining the sqlite-net connection, left to each implementation.
 */
using SQLite;

namespace SolveTia.Database;

public interface IDBInterface
{
    SQLiteConnection CreateConnection();
}
