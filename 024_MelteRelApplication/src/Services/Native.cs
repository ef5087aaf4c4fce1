/*
 * Declares native entry points in mscoree.dll for checking an assembly file's strong-name
 * signature and for reading its strong-name token and public key blob as unmanaged pointers with
 * byte lengths.
 */
using System.Runtime.InteropServices;

namespace MelteRel.Application.Services
{
	internal static class Native
	{
		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		internal static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);

		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		internal static extern void StrongNameTokenFromAssemblyEx(string pwzFilePath, out System.IntPtr ppbStrongNameToken, out int pcbStrongNameToken, out System.IntPtr ppbPublicKeyBlob, out int pcbPublicKeyBlob);
	}
}
