// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): no keys, and every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string bundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string receipt)
		{
			// Unity's validator returns the receipts when one checks out; here every call throws.
			throw new IAPSecurityException("Receipt refused: no store key to validate it with.");
		}
	}
}
