/*
 * Builds SqlConnectionStringBuilder settings for SCDB, either on a separate server with a SQL
 * login or as an attached .mdf file using Windows authentication. The path helpers put SCDB.mdf
 * and SCDB_log.ldf under App_Data in the install directory. Both builders start from
 * BaseSqlConnectionString for timeout, pooling and data source. IsEmbeddedDatabase tells the two
 * kinds apart by AttachDBFilename, and the test and logging helpers return new copies of a
 * builder.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace DALRITRO.Common
{
	public class ConnectionStringHelper
	{
		/// <summary>
		/// This name is the catalog used for server connections and the base of both database file
		/// names.
		/// </summary>
		public const string DATABASE_NAME = "SCDB";
		private const string DATABASE_FILE_NAME = DATABASE_NAME + ".mdf";
		private const string DATABASE_LOG_FILE_NAME = DATABASE_NAME + "_log.ldf";

		private const string DATABASE_SUBDIR = "App_Data";

		/// <summary>
		/// For an install directory X this gives X\App_Data, and the two methods below give
		/// X\App_Data\SCDB.mdf and X\App_Data\SCDB_log.ldf.
		/// </summary>
		public static string GetDatabaseDirectory(string installDir) {
			return Path.Combine(installDir, DATABASE_SUBDIR);
		}

		public static string GetDatabaseFile(string installDir) {
			return Path.Combine(GetDatabaseDirectory(installDir), DATABASE_FILE_NAME);
		}

		public static string GetDatabaseLogFile(string installDir) {
			return Path.Combine(GetDatabaseDirectory(installDir), DATABASE_LOG_FILE_NAME);
		}

		public static bool IsEmbeddedDatabase(SqlConnectionStringBuilder connStr) {
			if (connStr == null) {
				throw new ArgumentNullException("connStr");
			}

			// A builder counts as embedded whenever it has an attached file path, whatever its
			// other settings.
			return !string.IsNullOrEmpty(connStr.AttachDBFilename);
		}

		private static SqlConnectionStringBuilder BaseSqlConnectionString(string serverAddress, string instanceName) {
			if (string.IsNullOrEmpty(serverAddress)) {
				throw new ArgumentNullException("serverAddress");
			}

			// Both builders share these settings: a 100-second connect timeout and a pool of 10 to
			// 100 connections. With server "srv" and instance "SQLEXPRESS" the data source is
			// "srv\SQLEXPRESS"; with a null or empty instance it is just "srv".
			return new SqlConnectionStringBuilder {
				ConnectTimeout = 100,
				Pooling = true,
				MinPoolSize = 10,
				MaxPoolSize = 100,
				ApplicationName = "Northwind Management Server",
				DataSource = string.IsNullOrEmpty(instanceName) ? serverAddress : string.Format("{0}\\{1}", serverAddress, instanceName)
			};
		}

		/// <summary>
		/// Build a connection string for a standalone sql_server.
		/// </summary>
		/// <param name="instanceName">The optional instance name.</param>
		public static SqlConnectionStringBuilder BuildConnectionString(string serverAddress, string instanceName, string username, string password) {
			// Only the user name is required; the password is copied as given, even if null or
			// empty.
			if (string.IsNullOrEmpty(username)) {
				throw new ArgumentNullException("username");
			}

			var connStr = BaseSqlConnectionString(serverAddress, instanceName);
			connStr.UserID = username;
			connStr.Password = password;
			connStr.InitialCatalog = DATABASE_NAME;
			return connStr;
		}

		/// <summary>
		/// Build a connection string to an MDF controlled completely by us.
		/// </summary>
		public static SqlConnectionStringBuilder BuildConnectionStringManagedSqlExpress(string serverAddress, string instanceName, string mdbPath) {
			if (string.IsNullOrEmpty(mdbPath)) {
				throw new ArgumentNullException("mdbPath");
			}
			// The file is checked when the string is built, so a missing .mdf fails here rather
			// than when a connection is opened.
			if (!File.Exists(mdbPath)) {
				throw new ArgumentException(
					string.Format("The database file specified does not exist: {0}", mdbPath),
					"mdbPath");
			}

			var connStr = BaseSqlConnectionString(serverAddress, instanceName);
			// Remove all the admin stuff
			connStr.IntegratedSecurity = true;
			// Windows authentication takes the place of a user ID and password, and the attached
			// file below makes IsEmbeddedDatabase return true for the result.
			connStr.UserInstance = false;

			//The path to the MDB is our most important setting
			connStr.AttachDBFilename = mdbPath;
			//InitialCatalog gets set automatically in this process

			return connStr;

		}

		public static SqlConnectionStringBuilder BuildConnectionStringManagedSqlExpress(string serverAddress, string mdbPath) {
			return BuildConnectionStringManagedSqlExpress(serverAddress, null, mdbPath);
		}

		public static SqlConnectionStringBuilder BuildConnectionStringManagedSqlExpress(string mdbPath) {
			// "." is the local machine, and passing no instance name selects its default instance.
			return BuildConnectionStringManagedSqlExpress(".", mdbPath);
		}

		public static SqlConnectionStringBuilder PrepConnStringForTesting(SqlConnectionStringBuilder connStr) {
			if (connStr == null) {
				throw new ArgumentNullException("connStr");
			}

			// A fresh builder is used, so the application name and pool sizes from connStr are not
			// carried over. Pooling is off, so each test opens its own physical connection.
			var connTestStr = new SqlConnectionStringBuilder();

			connTestStr.Pooling = false;
			connTestStr.ConnectTimeout = 60;
			connTestStr.DataSource = connStr.DataSource;
			connTestStr.AttachDBFilename = "";  // attached db can't be used for testing
			connTestStr.IntegratedSecurity = connStr.IntegratedSecurity;
			connTestStr.UserID = connStr.UserID;
			connTestStr.Password = connStr.Password;
			// select master if they are using a managed connection
			if (IsEmbeddedDatabase(connStr)) {
				connTestStr.InitialCatalog = "master";
			} else {
				connTestStr.InitialCatalog = DATABASE_NAME;
			}

			return connTestStr;
		}

		public static SqlConnectionStringBuilder LoggableConnectionString(SqlConnectionStringBuilder connStr) {
			// Parsing the string makes a separate builder, so the caller's password stays
			// untouched. Remove returns true only when a password was present, and the masked
			// value then shows in logs that one was set.
			SqlConnectionStringBuilder scsb = new SqlConnectionStringBuilder(connStr.ConnectionString);
			if (scsb.Remove("Password")) {
				scsb.Password = "(hidden)";
			}
			return scsb;
		}

	}
}
