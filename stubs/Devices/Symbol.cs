// Stand-in for the Symbol device SDK's common namespace (Symbol): the read result codes that
// Symbol.Barcode.ReaderData.Result reports.
namespace Symbol
{
    /// <summary>
    /// Result of a Symbol.Barcode read.
    /// </summary>
    public enum Results
    {
        SUCCESS = 0,
        PENDING,
        CANCELLED,
        NO_DATA
    }
}
