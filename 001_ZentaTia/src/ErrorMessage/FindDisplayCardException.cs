/*
 * An exception that only carries a message, passed unchanged to the base Exception.
 */
using System;

namespace ZentaTia.ErrorMessage
{
    public class FindDisplayCardException : Exception
    {
        public FindDisplayCardException(string message)
            : base(message)
        {

        }
    }
}
