// Stand-in for the Symbol device SDK's exceptions (Symbol.Exceptions), and the same exceptions
// under Symbol.Barcode2, where TelbenoSymbolBarcode2Reader catches them without a namespace.
// The stand-in does not throw them; they exist for the callers' catch clauses.
using System;

namespace Symbol.Exceptions
{
    public class OperationFailureException : Exception
    {
        public OperationFailureException(string message) : base(message)
        {
        }
    }

    public class InvalidRequestException : Exception
    {
        public InvalidRequestException(string message) : base(message)
        {
        }
    }

    public class InvalidIndexerException : Exception
    {
        public InvalidIndexerException(string message) : base(message)
        {
        }
    }
}

namespace Symbol.Barcode2
{
    public class OperationFailureException : Symbol.Exceptions.OperationFailureException
    {
        public OperationFailureException(string message) : base(message)
        {
        }
    }

    public class InvalidRequestException : Symbol.Exceptions.InvalidRequestException
    {
        public InvalidRequestException(string message) : base(message)
        {
        }
    }

    public class InvalidIndexerException : Symbol.Exceptions.InvalidIndexerException
    {
        public InvalidIndexerException(string message) : base(message)
        {
        }
    }
}
