/*
 * Checks that a string is exactly four dot-separated decimal numbers, each from 0 to 255.
 */
using System;

namespace BAL
{
    public class Validation
    {
        /// <summary>
        /// The back-end's bare IPv4 address: four dot-separated numbers 0-255.
        /// </summary>
        public bool ValidateIP(string strIP)
        {
            try
            {
                string[] arrParts = strIP.Split('.');
                if (arrParts.Length != 4)
                    return false;

                foreach (string strPart in arrParts)
                {
                    if (strPart.Length == 0 || strPart.Length > 3)
                        return false;
                    foreach (char c in strPart)
                    {
                        // Only ASCII digits pass, so int.Parse below cannot fail. A null address
                        // throws at Split and returns false.
                        if (c < '0' || c > '9')
                            return false;
                    }
                    if (int.Parse(strPart) > 255)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
