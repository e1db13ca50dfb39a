/*
 * Dictionary from column name to value whose indexer returns null for a missing column and adds a
 * new key on first write instead of throwing.
 */
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
    public new object this[string column]
    {
        get
        {
            if (ContainsKey(column))
                return base[column];
            else
                return null;
        }

        set
        {
            if (ContainsKey(column))
                base[column] = value;
            else
                Add(column, value);
        }
    }
}
