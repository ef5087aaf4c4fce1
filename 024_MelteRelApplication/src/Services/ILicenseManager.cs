namespace MelteRel.Application.Services
{
	/// <summary>
	/// Both methods report only success or failure; details are exposed separately through the
	/// settable LicenseResult and ErrorResult properties.
	/// </summary>
	public interface ILicenseManager
	{
		/// <summary>
		/// Check if Atv320 is already registered
		/// </summary>
		bool ValidateLicense();

		/// <summary>
		/// Register a new Atv320 license
		/// </summary>
		bool RegisterProduct();

		/// <summary>
		/// Get/set LicenseResult results
		/// </summary>
		LicenseResult LicenseResult
		{
			get;
			set;
		}

		/// <summary>
		/// Get/set ErrorResult results
		/// </summary>
		ErrorResult ErrorResult
		{
			get;
			set;
		}
	}
}
