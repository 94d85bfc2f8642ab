/*
 * An application exception for the reader layer, which can wrap an inner exception as its cause.
 */
using System;

namespace DorroTix
{
    /// <summary>
    /// Provide Rx Layer ApplicationException
    /// </summary>
    public class RxException : ApplicationException
    {
        public RxException(string message)
            : base(message)
        {
        }

        public RxException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }
    }
}
