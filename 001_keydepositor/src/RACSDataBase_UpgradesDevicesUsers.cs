/*
 * Reads and writes a local SQLite database for objects, devices, users, user-to-box links and
 * credentials, and checks which tables exist. Table and column names come from
 * RACSDataBaseModifier.GetName, and each operation opens its own connection from GetConnection,
 * runs its SQL and closes it again, so no connection is kept between calls. Writes go through the
 * two ExecuteNonQuery overloads. Reads go through QueryTable (integers), QueryTableLong (one
 * number) and QueryTableString (text). Free-text values such as names, groups, mail, tutorial and
 * dates are bound as parameters, while numbers and bool flags are formatted into the SQL text.
 * Bool flags are stored as the text "True" or "False", and the Nodel queries select rows whose
 * deleted column is 'False'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using System.IO;
using System.Data;
using keydepositor.Config;
using System.Diagnostics;
using keydepositor.Controller;

namespace keydepositor
{
	public partial class RACSDataBase
	{
		/// <summary>
		/// Builds a new connection to the file at _DbFilePath/_DbFileName but does not open it.
		/// ExecuteNonQuery and the query helpers open and close it themselves, so callers hand it
		/// over still closed.
		/// </summary>
		public SqliteConnection GetConnection()
		{
			String nameString = Path.Combine(_DbFilePath, _DbFileName);
			SqliteConnection connection = new SqliteConnection("Data Source=" + nameString);
			return connection;
		}

		/// <summary>
		/// Opens the connection itself, so it must arrive closed. Opening one that is already open
		/// makes this call fail before the SQL runs. The connection is closed again once the
		/// command has run.
		/// </summary>
		protected void ExecuteNonQuery(SqliteConnection connection, String sql)
		{
			connection.Open();
			using (SqliteCommand dbcmd = connection.CreateCommand())
			{
				dbcmd.CommandText = sql;
				dbcmd.ExecuteNonQuery();
			}
			if (connection.State == ConnectionState.Open)
			{
				connection.Close();
			}
		}

		private void ExecuteNonQuery(SqliteConnection connection, String sql, params SqliteParameter[] parameters)
		{
			connection.Open();
			using (SqliteCommand dbcmd = connection.CreateCommand())
			{
				dbcmd.CommandText = sql;
				foreach (SqliteParameter parameter in parameters)
				{
					dbcmd.Parameters.Add(parameter);
				}
				dbcmd.ExecuteNonQuery();
			}
			if (connection.State == ConnectionState.Open)
			{
				connection.Close();
			}
		}

		#region Database

		/// <summary>
		/// Reports whether the table named by its code exists. Each matching row in sqlite_master
		/// adds one name to QueryTableString's list, so a count of zero means the table is absent
		/// and the method returns false. Database12 to Database15 below follow the same steps for
		/// other table codes.
		/// </summary>
		public bool Database11()
		{
			bool result = true;
			String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobOfficeSched);

			String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
			if (QueryTableString(tableStructSql).Count == 0)
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Existence check for the TableUserFobList table, done the same way as Database11.
		/// </summary>
		public bool Database12()
		{
			bool result = true;
			String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobList);

			String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
			if (QueryTableString(tableStructSql).Count == 0)
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Existence check for the TableFobTime table.
		/// </summary>
		public bool Database13()
		{
			bool result = true;
			String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableFobTime);

			String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
			if (QueryTableString(tableStructSql).Count == 0)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Existence check for the TableScheduleRange2 table.
		/// </summary>
		public bool Database14()
		{
			bool result = true;
			String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRange2);

			String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
			if (QueryTableString(tableStructSql).Count == 0)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Existence check for the TableVersion table. DBversion15 reads the highest version id
		/// from this table.
		/// </summary>
		public bool Database15()
		{


			bool result = true;
			String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);

			String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
			if (QueryTableString(tableStructSql).Count == 0)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// When the TableScheduleRange table exists, reads all of its rows through
		/// QueryScheduleRange and passes each one to DBAddScheduleRange. If the table is missing,
		/// nothing happens. No transaction wraps the loop, so rows added before a failure stay in
		/// place.
		/// </summary>
		void TryCopyRange()
		{
			try
			{
				bool result = true;

				String DatabaseName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRange);
				String tableStructSql = String.Format("SELECT name FROM sqlite_master WHERE type = 'table' AND name = '{0}'", DatabaseName);
				if (QueryTableString(tableStructSql).Count == 0)
				{
					result = false;
				}

				if (result == true)
				{
					List<RACSScheduleRange> ranges = new List<RACSScheduleRange>();
					String TABELA01_SQL_Query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableScheduleRange));
					ranges = QueryScheduleRange(TABELA01_SQL_Query);
					foreach (RACSScheduleRange o in ranges)
					{
						DBAddScheduleRange(o);
					}
				}
			}
			catch (Exception e)
			{
				// Any exception, including one thrown for a single row, is only written to the
				// console. The remaining rows are then skipped and the caller is not told.
				Console.WriteLine(e.ToString());
			}
		}

		#endregion

		#region Obiekty

		public void AddObject(RKDobject dev)
		{
			String TabelaDev = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObj);
			String TabelaDev_Adr = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjAdr);
			String TabelaDev_Nr = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjNr);
			String TabelaDev_De = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObjDe);
			string TABELA01_SQL_Command = string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES (@adr, '{5}', @desc)", TabelaDev, TabelaDev_Adr, TabelaDev_Nr, TabelaDev_De, dev.Address, dev.ObjNr, dev.Description);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command,
				new SqliteParameter("@adr", (object)dev.Address ?? ""),
				new SqliteParameter("@desc", (object)dev.Description ?? ""));
		}

		/// <summary>
		/// Deletes every row of the object table; there is no filter.
		/// </summary>
		public void ClearObjects()
		{
			String TabelaDev = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObj);
			string TABELA01_SQL_Command = string.Format("DELETE FROM {0}", TabelaDev);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		public List<RKDobject> GetObjects()
		{
			String TABELA01_SQL_Query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableObj));
			return QueryObject(TABELA01_SQL_Query);
		}

		#endregion

		#region urzadzenia

		/// <summary>
		/// Deletes every row of the device table, as ClearObjects does for objects.
		/// </summary>
		public void ClearDevices()
		{
			String TabelaDev = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDev);
			string TABELA01_SQL_Command = string.Format("DELETE FROM {0}", TabelaDev);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		/// <summary>
		/// Inserts one device with all three values quoted inside the SQL text, so no parameters
		/// are bound.
		/// </summary>
		public void AddDevice(RKDdevice dev)
		{
			String TabelaDev = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDev);
			String TabelaDev_De = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevType);
			String TabelaDev_Ad = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevHumanId);
			String TabelaDev_Nr = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDevDesc);
			// Removes single quotes because the description is placed between quotes in the SQL.
			// For example, "Bob's box" becomes "Bobs box". This changes the caller's object as
			// well. A null Description throws here before anything is written.
			dev.Description = dev.Description.Replace("'", "");
			string TABELA01_SQL_Command = string.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES ('{4}', '{5}', '{6}')", TabelaDev, TabelaDev_De, TabelaDev_Ad, TabelaDev_Nr, dev.DeviceType, dev.ValnerioHumanId, dev.Description);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		/// <summary>
		/// Returns every device row as mapped by QueryDevice.
		/// </summary>
		public List<RKDdevice> GetDevices()
		{
			String TABELA01_SQL_Query = String.Format("SELECT * FROM {0} ", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableDev));
			return QueryDevice(TABELA01_SQL_Query);
		}

		#endregion

		#region Users

		/// <summary>
		/// Always passes "False" for deleted, so saving a user through this overload also restores
		/// one that was marked deleted. The tutorial column is left unchanged.
		/// </summary>
		public void DBEditUser(RACSUser user)
		{
			DBEditUser(user.ID, user.Name, "False", user.Group, user.FastGet, user.BoxId, user.FobLimit, user.Type, user.Mail);
		}

		/// <summary>
		/// Updates the row whose id column equals id. If no row matches, nothing changes and no
		/// error is raised.
		/// </summary>
		public void DBEditUser(long id, string name, string deleted, string groups, bool fastget, int BoxId, int FobLimit, int Type, string Mail)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
			string uzytkownikTABLE_id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId);
			string uzytkownikTABLE_name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName);
			string uzytkownikTABLE_deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted);
			string uzytkownikTABLE_groups = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroups);
			string uzytkownikTABLE_fastget = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFastGet);
			string uzytkownikTABLE_BoxId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserBoxId);
			string uzytkownikTABLE_FobLimit = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobLimit);
			string uzytkownikTABLE_Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserType);
			string uzytkownikTABLE_Mail = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserMail);

			// The id is set to its own value, which is the same value the WHERE clause matches.
			// fastget is formatted by bool.ToString as "True" or "False", which is the text
			// DBGetUser compares against. BoxId, FobLimit and Type are quoted into the SQL, while
			// name, deleted, groups and mail are bound.
			String CMDIns = String.Format(
				"UPDATE {0} SET {1} = {8}, {2} = @name, {3} = @deleted, {4} = @groups, {5} = '{12}', {6} = '{13}', {7} = '{14}', {15} = '{16}', {17} = @mail WHERE {1} = {8}",
				uzytkownikTABLE, uzytkownikTABLE_id, uzytkownikTABLE_name, uzytkownikTABLE_deleted, uzytkownikTABLE_groups, uzytkownikTABLE_fastget, uzytkownikTABLE_BoxId, uzytkownikTABLE_FobLimit, id.ToString(), name, deleted, groups, fastget, BoxId, FobLimit, uzytkownikTABLE_Type, Type, uzytkownikTABLE_Mail, Mail);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, CMDIns,
				new SqliteParameter("@name", name ?? ""),
				new SqliteParameter("@deleted", deleted ?? ""),
				new SqliteParameter("@groups", groups ?? ""),
				new SqliteParameter("@mail", Mail ?? ""));
		}

		/// <summary>
		/// Returns the tutorial column for the given id as a list. The list is empty when no user
		/// has that id, and it has one entry per matching row.
		/// </summary>
		public List<string> DBGetUserTutorial(long id)
		{
			string req = string.Format("SELECT {3} FROM {0} WHERE {2} = {1}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek));
			return QueryTableString(req);
		}

		/// <summary>
		/// Changes only the tutorial column of that user; a null tutorial is stored as an empty
		/// string.
		/// </summary>
		public void DBEditUserTutorial(long id, string tuturial)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
			string uzytkownikTABLE_id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId);
			string uzytkownikTABLE_tutorial = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek);

			String CMDIns = String.Format(
				"UPDATE {0} SET {2} = @tutorial WHERE {1} = {3}", uzytkownikTABLE, uzytkownikTABLE_id, uzytkownikTABLE_tutorial, id.ToString(), tuturial);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, CMDIns, new SqliteParameter("@tutorial", tuturial ?? ""));
		}
		/// <summary>
		/// Inserts the user with deleted set to "False" and an empty groups value, so user.Group is
		/// not stored by this path.
		/// </summary>
		public void DBAddUser(RACSUser user)
		{
			DBAddUser(user.ID, user.Name, "False", "", user.FastGet, user.BoxId, user.FobLimit, user.Type, user.Mail);
		}

		/// <summary>
		/// Adds the user if the id is new, or edits the row if it exists. The existence check and
		/// the write are separate operations with no transaction around them. The two branches
		/// differ in the groups value they store: the edit branch stores user.Group, while the
		/// insert branch stores an empty string.
		/// </summary>
		public void DBAddEditUser(RACSUser user)
		{
			if (DBGetUser(user.ID) != null)
			{
				DBEditUser(user);
			}
			else
			{
				DBAddUser(user.ID, user.Name, "False", "", user.FastGet, user.BoxId, user.FobLimit, user.Type, user.Mail);
			}
		}

		/// <summary>
		/// Inserts all given users over one connection and one reused command inside a single
		/// transaction. If any insert throws, the transaction is disposed without Commit, so none
		/// of the batch is kept. Unlike DBAddUser, it stores each user's own tutorial value and
		/// group, and deleted is always "False".
		/// </summary>
		public void MassAddUsersTut(List<RACSUserWithTutorial> users)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
			string uzytkownikTABLE_id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId);
			string uzytkownikTABLE_name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName);
			string uzytkownikTABLE_deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted);
			string uzytkownikTABLE_groups = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroups);
			string uzytkownikTABLE_samouczek = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek);
			string uzytkownikTABLE_fastget = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFastGet);
			string uzytkownikTABLE_BoxId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserBoxId);
			string uzytkownikTABLE_FobLimit = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobLimit);
			string uzytkownikTABLE_Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserType);
			string uzytkownikTABLE_Mail = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserMail);

			string nameString = Path.Combine(_DbFilePath, _DbFileName);

			using (var connection = new SqliteConnection("Data Source=" + nameString))
			{
				connection.Open();
				var stopWatch = new Stopwatch();
				stopWatch.Start();
				using (var cmd = new SqliteCommand(connection))
				{
					using (var transaction = connection.BeginTransaction())
					{
						foreach (RACSUserWithTutorial el in users)
						{
							cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {11}, {12}, {14}, {16}, {18}) VALUES ('{6}', @name, '{8}', @groups, '{10}', @tutorial, '{13}', '{15}', '{17}', @mail)", uzytkownikTABLE, uzytkownikTABLE_id, uzytkownikTABLE_name, uzytkownikTABLE_deleted, uzytkownikTABLE_groups, uzytkownikTABLE_fastget, el.ID, el.Name, "False", el.Group, el.FastGet, uzytkownikTABLE_samouczek, uzytkownikTABLE_BoxId, el.BoxId, uzytkownikTABLE_FobLimit, el.FobLimit, uzytkownikTABLE_Type, el.Type, uzytkownikTABLE_Mail, el.Mail, el.Tutorial);
							// The command object is reused for every row, so the previous row's
							// parameters are cleared. Without this, the second row would add
							// another @name next to the first one.
							cmd.Parameters.Clear();
							cmd.Parameters.Add(new SqliteParameter("@name", (object)el.Name ?? ""));
							cmd.Parameters.Add(new SqliteParameter("@groups", (object)el.Group ?? ""));
							cmd.Parameters.Add(new SqliteParameter("@tutorial", (object)el.Tutorial ?? ""));
							cmd.Parameters.Add(new SqliteParameter("@mail", (object)el.Mail ?? ""));
							cmd.ExecuteNonQuery();
						}
						// Commit runs only after every row has been inserted, so the whole batch
						// becomes visible at once.
						transaction.Commit();
					}
				}
				// Reports the time taken for the batch, including the commit.
				Console.WriteLine("{0} seconds with one transaction.", stopWatch.Elapsed.TotalSeconds);
				connection.Close();
			}
		}

		/// <summary>
		/// Inserts one user. The tutorial column always gets the fixed text '00000000'. id,
		/// fastget, BoxId, FobLimit and Type are formatted into the SQL, and name, deleted, groups
		/// and mail are bound.
		/// </summary>
		public void DBAddUser(long id, string name, string deleted, string groups, bool fastget, int BoxId, int FobLimit, int Type, string Mail)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
			string uzytkownikTABLE_id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId);
			string uzytkownikTABLE_name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName);
			string uzytkownikTABLE_deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted);
			string uzytkownikTABLE_groups = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroups);
			string uzytkownikTABLE_samouczek = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek);
			string uzytkownikTABLE_fastget = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFastGet);
			string uzytkownikTABLE_BoxId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserBoxId);
			string uzytkownikTABLE_FobLimit = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFobLimit);
			string uzytkownikTABLE_Type = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserType);
			string uzytkownikTABLE_Mail = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserMail);
			string CMDIns = String.Format(
				"INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {11}, {12}, {14}, {16}, {18}) VALUES ('{6}', @name, @deleted, @groups, '{10}', '00000000', '{13}', '{15}', '{17}', @mail)", uzytkownikTABLE, uzytkownikTABLE_id, uzytkownikTABLE_name, uzytkownikTABLE_deleted, uzytkownikTABLE_groups, uzytkownikTABLE_fastget, id, name, deleted, groups, fastget, uzytkownikTABLE_samouczek, uzytkownikTABLE_BoxId, BoxId, uzytkownikTABLE_FobLimit, FobLimit, uzytkownikTABLE_Type, Type, uzytkownikTABLE_Mail, Mail);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, CMDIns,
				new SqliteParameter("@name", name ?? ""),
				new SqliteParameter("@deleted", deleted ?? ""),
				new SqliteParameter("@groups", groups ?? ""),
				new SqliteParameter("@mail", Mail ?? ""));
		}

		/// <summary>
		/// Loads a user by id, or returns null when no row matches. The row is mapped by column
		/// position (0, 1, 3, 6, 7, 8 and 9), so this depends on the table's column order. FastGet
		/// is then read with a second query.
		/// </summary>
		public RACSUser DBGetUser(long id)
		{
			RACSUser user = null;
			using (SqliteConnection connection = GetConnection())
			{
				connection.Open();
				using (SqliteCommand cmd = connection.CreateCommand())
				{
					cmd.CommandText = @String.Format("SELECT * FROM {0} WHERE {2} = {1}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId));
					using (SqliteDataReader reader = cmd.ExecuteReader())
					{
						// If several rows share the id, each one replaces the previous result, so
						// the last row read is returned.
						while (reader.Read())
						{
							// Column 3 counts as true only when it is exactly "True", which is the
							// text written by bool formatting and by DBDelUser.
							user = new RACSUser(reader.GetInt32(0), reader.GetString(1), ((reader.GetString(3) == "True") ? true : false), reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8), reader.GetString(9));
						}
						reader.Close();
					}
				}
				if (connection.State == ConnectionState.Open)
				{
					connection.Close();
				}
			}

			// Discards the result when the constructed user's ID differs from the requested id.
			if (((user != null) && (user.ID != id)))
			{
				user = null;
			}
			// FastGet is set to true only when the stored text is "True"; this code never sets it
			// back to false.
			var retValue = DBGetUserFastget(id);
			if (retValue.Count > 0)
			{
				if (retValue[0].Equals("True"))
				{
					user.FastGet = true;
				}
			}

			return user;
		}

		/// <summary>
		/// Returns the raw fast-get text for the id: "True" or "False" when it was written from a
		/// bool.
		/// </summary>
		public List<string> DBGetUserFastget(long id)
		{
			string req = string.Format("SELECT {3} FROM {0} WHERE {2} = {1}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), id, RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserFastGet));
			return QueryTableString(req);
		}

		/// <summary>
		/// Returns the names of all users, including deleted ones. The query has no ORDER BY, so
		/// rows come in whatever order SQLite returns them.
		/// </summary>
		public List<string> DBGetUsersnames()
		{
			string req = string.Format("SELECT {1} FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName));
			return QueryTableString(req);
		}

		/// <summary>
		/// Same as DBGetUsersnames but limited to rows whose deleted column is exactly 'False'.
		/// </summary>
		public List<string> DBGetUsersnamesNodel()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserName), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted), "False");
			return QueryTableString(req);
		}

		/// <summary>
		/// Adds one user-to-box link row. This method does not check for an existing identical
		/// link.
		/// </summary>
		public void DBAddUser2Box(long UserId, int BoxId)
		{
			string TABELAUB = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUB); ;
			string TABELAUB_User = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBUser); ;
			string TABELAUB_Box = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBBox);

			string TABELA01_SQL_Command = string.Format("INSERT INTO {0} ({1}, {2}) VALUES ('{3}', '{4}')", TABELAUB, TABELAUB_User, TABELAUB_Box, UserId, BoxId);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		/// <summary>
		/// Removes every box link of the user in a single statement.
		/// </summary>
		public void DBDelUser2BoxByUser(long UserId)
		{
			string TABELAUB = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUB); ;
			string TABELAUB_User = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBUser); ;

			string TABELA01_SQL_Command = string.Format("DELETE FROM {0} WHERE {1} = {2}", TABELAUB, TABELAUB_User, UserId);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		/// <summary>
		/// Returns the box ids linked to the user. QueryTable returns null rather than an empty
		/// list when the read fails.
		/// </summary>
		public List<long> DBGetBoxByUser(long userid)
		{
			String TABELA01_SQL_Query = String.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUB), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBBox), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUBUser), userid);
			return QueryTable(TABELA01_SQL_Query);
		}

		/// <summary>
		/// Returns the groups column of every user, including deleted ones, with one entry per row.
		/// </summary>
		public List<string> DBGetUserGroups()
		{
			string req = string.Format("SELECT {1} FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserGroups));
			return QueryTableString(req);
		}

		/// <summary>
		/// Returns all user ids, including deleted ones. DBGetUserMaxId relies on this list.
		/// </summary>
		public List<long> DBGetUsersIds()
		{
			string req = string.Format("SELECT {1} FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId));
			return QueryTable(req);
		}

		/// <summary>
		/// Returns the tutorial column of every user, including deleted ones.
		/// </summary>
		public List<string> DBGetUsersTutorials()
		{
			string req = string.Format("SELECT {1} FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserSamouczek));
			return QueryTableString(req);
		}

		/// <summary>
		/// Returns the ids of users that are not marked deleted, using the same filter as
		/// DBGetUsersnamesNodel.
		/// </summary>
		public List<long> DBGetUsersIdsNodel()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted), "False");
			return QueryTable(req);
		}

		/// <summary>
		/// Returns the highest version id in the version table. QueryTableLong yields 0 when the
		/// read fails, for example when the table does not exist.
		/// </summary>
		public int DBversion15()
		{
			var key = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersion);
			var keyId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableVersionId);
			string req = string.Format("SELECT MAX({1}) FROM {0}", key, keyId);
			return (int)QueryTableLong(req);
		}

		/// <summary>
		/// Reads MAX(id) over all users, deleted ones included, because DBDelUser keeps their rows.
		/// A failed read gives 0.
		/// </summary>
		public long DBGetUserMaxId()
		{
			string req = string.Format("SELECT MAX({1}) FROM {0}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId));
			var r = QueryTableLong(req);
			if (r == 65535L)
			{
				// The value 65535 is held back as a reserved ID. When it is the current maximum,
				// the highest other ID is returned instead; for example, IDs {1, 7, 65535} give 7.
				// If the next highest is 65534, 65536 is returned so that the range up to 65535
				// counts as used; {65534, 65535} gives 65536. If 65535 is the only ID, the emptied
				// list gives 0.
				var all = DBGetUsersIds();
				all.Remove(65535L);
				// An empty list after the removal means 65535 was the only user id.
				long maxAvailable = all.Count > 0 ? all.Max() : 0;
				if (maxAvailable == 65534L)
				{
					maxAvailable = 65536L;
				}
				return maxAvailable;
			}
			return r;
		}

		/// <summary>
		/// Marks the user deleted but keeps the row. Its id still counts in DBGetUsersIds and
		/// DBGetUserMaxId, and its box links and credentials are left as they are.
		/// </summary>
		public void DBDelUser(long UserId)
		{
			string TABELA01 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);
			string TABELA01_CKU_UserDeleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserDeleted);
			string TABELA01_KEY = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUserId);

			string TABELA01_SQL_Command = string.Format("UPDATE {0} SET {2} = 'True' WHERE {1} = {3}", TABELA01, TABELA01_KEY, TABELA01_CKU_UserDeleted, UserId);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}


		/// <summary>
		/// Reads the first column of each row as a 32-bit integer and widens it to long. An empty
		/// result gives an empty list, but any exception gives null, so callers have to tell the
		/// two cases apart.
		/// </summary>
		List<long> QueryTable(String query)
		{
			List<long> values = new List<long>();

			try
			{
				using (SqliteConnection connection = GetConnection())
				{
					connection.Open();
					using (SqliteCommand cmd = connection.CreateCommand())
					{
						cmd.CommandText = query;
						using (SqliteDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								// Values outside the int range in the column cannot be read
								// through GetInt32, so such a read ends in the catch below.
								values.Add(reader.GetInt32(0));
							}
							reader.Close();
						}
					}
					if (connection.State == ConnectionState.Open)
					{
						connection.Close();
					}
				}

				return values;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the first column of the last row read. When there are no rows, or the read
		/// throws, the result is 0, so a real 0 and a failure look the same to the caller.
		/// </summary>
		long QueryTableLong(String query)
		{
			long retval = 0;

			try
			{
				using (SqliteConnection connection = GetConnection())
				{
					connection.Open();
					using (SqliteCommand cmd = connection.CreateCommand())
					{
						cmd.CommandText = query;
						using (SqliteDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								retval = reader.GetInt32(0);
							}
							reader.Close();
						}
					}
					if (connection.State == ConnectionState.Open)
					{
						connection.Close();
					}
				}

				return retval;
			}
			catch
			{
				return 0;
			}
		}


		/// <summary>
		/// Collects the first column of each row as a string. Unlike QueryTable and QueryTableLong
		/// there is no catch, so errors reach the caller, including the table checks in Database11
		/// to Database15.
		/// </summary>
		List<string> QueryTableString(String query)
		{
			List<string> values = new List<string>();
			using (SqliteConnection connection = GetConnection())
			{
				connection.Open();
				using (SqliteCommand cmd = connection.CreateCommand())
				{
					cmd.CommandText = query;
					using (SqliteDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							values.Add(reader.GetString(0));
						}
						reader.Close();
					}
				}
				if (connection.State == ConnectionState.Open)
				{
					connection.Close();
				}
			}
			return values;
		}

		/// <summary>
		/// Physically deletes every user row, unlike DBDelUser, which only marks a row deleted. Box
		/// links and credentials are not touched.
		/// </summary>
		public void DBDelAllUsers()
		{
			String TABELA01 = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableUser);

			string TABELA01_SQL_Command = string.Format("DELETE FROM {0}", TABELA01);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, TABELA01_SQL_Command);
		}

		#endregion

		#region Credentials

		/// <summary>
		/// A credential counts as unassigned when its user id is 0 and its deleted column is
		/// 'False'. The names here and the ids from DBGetUnassignedCredentialsids come from two
		/// separate queries.
		/// </summary>
		public List<string> DBGetUnassignedCredentialsnames()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = 0 AND {3} = 'False'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted));
			return QueryTableString(req);
		}

		/// <summary>
		/// Returns the ids for the same filter as DBGetUnassignedCredentialsnames.
		/// </summary>
		public List<long> DBGetUnassignedCredentialsids()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = 0 AND {3} = 'False'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted));
			return QueryTable(req);
		}

		/// <summary>
		/// Returns the ids of every credential of the user. There is no deleted filter, so deleted
		/// credentials are included.
		/// </summary>
		public List<long> DBGetAssignedCredentialsids(int id)
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId), id);
			return QueryTable(req);
		}

		/// <summary>
		/// Returns the names of every credential of the user, including deleted ones.
		/// </summary>
		public List<string> DBGetAssignedCredentialsnames(int id)
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = {3}", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId), id);
			return QueryTableString(req);
		}

		/// <summary>
		/// Writes UserId into the credential's user column. Passing 0 puts a credential that is not
		/// deleted back into the unassigned lists.
		/// </summary>
		public void DBCredentialAssignUser(long CredId, long UserId)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
			string uzytkownikTABLE_userId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId);
			string uzytkownikTABLE_Id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);

			String CMDIns = String.Format(
				"UPDATE {0} SET {2} = {4} WHERE {1} = {3}",
				uzytkownikTABLE, uzytkownikTABLE_Id, uzytkownikTABLE_userId, CredId, UserId);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, CMDIns);
		}

		/// <summary>
		/// Returns the names of all credentials that are not marked deleted, whether or not they
		/// are assigned.
		/// </summary>
		public List<string> DBGetCredentialsnamesNodel()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted), "False");
			return QueryTableString(req);
		}

		/// <summary>
		/// Returns the ids for the same filter as DBGetCredentialsnamesNodel.
		/// </summary>
		public List<long> DBGetCredentialsIdsNodel()
		{
			string req = string.Format("SELECT {1} FROM {0} WHERE {2} = '{3}'", RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId), RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted), "False");
			return QueryTable(req);
		}

		/// <summary>
		/// Passes every field of the credential on, so each column is overwritten with the object's
		/// current values.
		/// </summary>
		public void DBEditCredential(RACSCredential cred)
		{
			DBEditCredential(cred.ID, cred.UserID, cred.Deleted, cred.Name, cred.ThreadLevel, cred.Master, cred.ValidFrom, cred.ValidTo, cred.SpecificValid, cred.BoxSize, cred.ExternalAllow);
		}

		/// <summary>
		/// Updates the credential whose id column equals id; if no row matches, nothing changes.
		/// </summary>
		public void DBEditCredential(long id, long userId, bool deleted, string name, int threadlevel, bool master, string From, string To, bool Spec, int BoxSize, int ExternalAllow)
		{
			string uzytkownikTABLE = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredential);
			string uzytkownikTABLE_id = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialId);
			string uzytkownikTABLE_userId = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialUserId);
			string uzytkownikTABLE_deleted = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialDeleted);
			string uzytkownikTABLE_name = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialName);
			string Threadlvl = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialThreadLvl);
			string Master = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialMaster);
			string from = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidFrom);
			string to = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialValidTo);
			string spec = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialSpecificValid);
			string bsize = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialBoxSize);
			string extallow = RACSDataBaseModifier.GetName(RACSBaseModifierCode.TableCredentialExternalAllow);

			// name, from and to are bound, while the other values are formatted into the text. The
			// deleted, master and specific-valid flags become "True" or "False", which is the form
			// the 'False' filters above match.
			String CMDIns = String.Format(
				"UPDATE {0} SET {1} = {10}, {2} = '{11}', {3} = '{12}', {4} = @name, {5} = '{14}', {6} = '{15}', {7} = @from, {8} = @to, {9} = '{18}', {19} = '{20}', {21} = '{22}' WHERE {1} = {10}",
				uzytkownikTABLE, uzytkownikTABLE_id, uzytkownikTABLE_userId, uzytkownikTABLE_deleted, uzytkownikTABLE_name, Threadlvl, Master, from, to, spec, id.ToString(), userId.ToString(), deleted, name, threadlevel.ToString(), master, From, To, Spec, bsize, BoxSize, extallow, ExternalAllow);
			SqliteConnection connection = GetConnection();
			ExecuteNonQuery(connection, CMDIns,
				new SqliteParameter("@name", name ?? ""),
				new SqliteParameter("@from", From ?? ""),
				new SqliteParameter("@to", To ?? ""));
		}

		/// <summary>
		/// Casts ID and UserID to int. In the default unchecked context, values outside the int
		/// range wrap around; for example, 4294967297 becomes 1.
		/// </summary>
		public void DBAddCredential(RACSCredential cred)
		{
			DBAddCredential((int)cred.ID, (int)cred.UserID, cred.Deleted, cred.Name, cred.ThreadLevel, cred.Master, cred.ValidFrom, cred.ValidTo, cred.SpecificValid, cred.BoxSize, cred.ExternalAllow);
		}

		#endregion
	}
}
