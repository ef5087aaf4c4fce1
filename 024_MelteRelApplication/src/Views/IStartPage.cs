using System.Drawing;
using MelteRel.Application.Helpers;

namespace MelteRel.Application.Views
{
	/// <summary>
	/// Define the Start Page
	/// </summary>
	public interface IStartPage
	{
		#region Support Variables

		/// <summary>
		/// Get/set the start page title
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// Get/set the version information
		/// </summary>
		string VersionInfo { get; set; }

		/// <summary>
		/// Get/set the business unit logo
		/// </summary>
		Image BrandLogo { get; set; }
		#endregion

		#region Support Methods

		/// <summary>
		/// Update a connection device state
		/// </summary>
		/// <param name="state"></param>
		void UpdateConnectionState(ConnectionState state);

		/// <summary>
		/// Disable the home page buttons
		/// </summary>
		void DisableButtons();

		/// <summary>
		/// Show a DTM information
		/// </summary>
		void ShowInstalledDtmInfo();

		/// <summary>
		/// Show Last Connected Device's Information in the form of Name and Version
		/// </summary>
		void UpdateLastConnectedDeviceInfo();
		#endregion
	}
}
