/*
 * Exception with the fixed message "Data Error" and no other details.
 */
using System;

namespace SevenZip
{
    class DataErrorException : ApplicationException
    {
        public DataErrorException() : base("Data Error") { }
    }
}
