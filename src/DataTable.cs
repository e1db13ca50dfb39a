/*
 * Holds column names and rows; AddRow pairs each value with the column at the same position, so
 * Columns must be filled before any row is added.
 */
using System;
using System.Collections.Generic;

public class DataTable
{
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }

    public DataRow this[int row]
    {
        get
        {
            return Rows[row];
        }
    }
    
    public void AddRow(object[] values)
    {
        // With a duplicate column name, the later value overwrites the earlier one in the row.
        if (values.Length != Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++)
        {                
            row[Columns[i]] = values[i];
        }
        Rows.Add(row);
    }
}
