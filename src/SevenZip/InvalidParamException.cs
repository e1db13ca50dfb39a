/*
 * Exception with the fixed message "Invalid Parameter" and no other details.
 */
using System;

namespace SevenZip
{
    class InvalidParamException : ApplicationException
    {
        public InvalidParamException() : base("Invalid Parameter") { }
    }
}
