/*
 * Accepts a server certificate only when the platform reports a problem code of zero, that is, no
 * error.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace AT.UI
{
    class CertificatePolicy : ICertificatePolicy
    {
         public bool CheckValidationResult(ServicePoint srvPoint,
        X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            return certificateProblem == 0;
        }
    }
}
