// Stand-in for Unity IAP's UnityEngine.Purchasing.Security receipt validation: CrossPlatformValidator, IAPSecurityException, IPurchaseReceipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public partial class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message)
            : base(message)
        {
        }
    }

    public partial interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    /// <summary>
    /// Holds no store key, so no receipt can be proven genuine: Validate always refuses.
    /// </summary>
    public partial class CrossPlatformValidator
    {
        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store key to validate it for " + appBundleId + ".");
        }
    }
}
