// Stand-in for the Symbol device SDK's standard dialogs (Symbol.StandardForms): SelectDevice.
// With no screen to ask on, Select takes the first device without showing a dialog.
namespace Symbol.StandardForms
{
    public static class SelectDevice
    {
        /// <summary>
        /// The first of devices, or null when there is none.
        /// </summary>
        public static object Select(string title, object[] devices)
        {
            if (devices == null || devices.Length == 0)
                return null;

            return devices[0];
        }
    }
}
