using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads Archery_config.sqlite in the persistent data folder. Each query opens and closes its own
/// unpooled connection, so no file handle stays open and the file can be replaced between queries.
/// </summary>
public class SqliteDatabase
{
	private readonly string connectionString;

	public SqliteDatabase()
	{
		var builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
		builder.DataSource = Path.Combine(Application.persistentDataPath, UpdateConfig.DBFile + ".sqlite");
		// ReadOnly never creates the file, so a missing file fails at query time.
		builder.Mode = Microsoft.Data.Sqlite.SqliteOpenMode.ReadOnly;
		builder.Pooling = false;
		connectionString = builder.ToString();
	}

	/// <summary>
	/// Cells follow SQLite's storage class: INTEGER as int, REAL as double, TEXT as string, BLOB as
	/// byte[] and NULL as null.
	/// </summary>
	public DataTable ExecuteQuery(string query)
	{
		try
		{
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection(connectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = query;
					using (var reader = command.ExecuteReader())
					{
						var table = new DataTable();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							table.Columns.Add(reader.GetName(i));
						}
						while (reader.Read())
						{
							var values = new object[reader.FieldCount];
							for (int i = 0; i < values.Length; i++)
							{
								object value = reader.GetValue(i);
								if (value is DBNull)
								{
									value = null;
								}
								else if (value is long)
								{
									value = (int)(long)value;
								}
								values[i] = value;
							}
							table.AddRow(values);
						}
						return table;
					}
				}
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			// The message holds SQLite's own text, e.g. "SQLite Error 1: 'no such table: x'."
			throw new SqliteException(e.Message);
		}
	}
}
