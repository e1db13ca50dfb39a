/*
 * Exception that carries only the message its caller supplies.
 */
using System;

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message)
    {
    }
}
