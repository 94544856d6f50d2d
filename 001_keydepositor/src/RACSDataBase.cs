/*
 * Locates the app's SQLite database and adds lookup indexes to its tables. The constructor records
 * the database file name, resolved through RACSDataBaseModifier.GetName, and the app's private
 * files directory taken from the Android context. AddIndexes then takes one connection from
 * GetConnection and runs six CREATE INDEX statements through ExecuteNonQuery, one after another on
 * that same connection. Every table, column and index name comes from GetName rather than literal
 * text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.IO;

using Mono.Data.Sqlite;

namespace keydepositor
    {
        public partial class RACSDataBase
            {
        /// <summary>
        /// Database file name as GetName returns it for the databasename code.
        /// </summary>
        private string _DbFileName;
        private string _DbFilePath;
        Android.Content.Context _context;
        public bool _creating;


        public RACSDataBase(Android.Content.Context context)
            {
            _DbFileName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.databasename);
            // FilesDir is the app's internal storage directory, so the database path points there.
            _DbFilePath = context.FilesDir.Path;
            _context = context;
            }


        public void AddIndexes(Android.Content.Context apcontext)
            {
            SqliteConnection conn = GetConnection();
            string SQL;
            // Each statement is built by joining names from GetName into the form CREATE INDEX
            // index ON table(column), indexing one column per statement.
            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFob) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessDoorKeyFobId) + ")";
            ExecuteNonQuery(conn, SQL);

            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRule) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableAccessRuleId) + ")";
            ExecuteNonQuery(conn, SQL);

            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2Right) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential2RightCredId) + ")";
            ExecuteNonQuery(conn, SQL);

            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRightId) + ")";
            ExecuteNonQuery(conn, SQL);

            // Right2Rule gets two indexes, this one on its right-id column and the next on its
            // rule-id column, so lookups by either id can use an index.
            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRightId) + ")";
            ExecuteNonQuery(conn, SQL);
            SQL = "CREATE INDEX " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleIndex) + " ON " + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2Rule) + "(" + RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableRight2RuleRuleId) + ")";
            ExecuteNonQuery(conn, SQL);
            }
        }
    }
