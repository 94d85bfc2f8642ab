/*
 * An abstract scanner whose open, close and handler setup return int status codes.
 */
namespace DorroTix
{
    public abstract class Scanner
    {
        public bool isOpen;

        public abstract int Open();
        public abstract int Close();
        public abstract int AddEventHandlers();
    }
}
