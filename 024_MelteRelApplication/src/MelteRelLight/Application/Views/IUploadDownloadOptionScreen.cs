/*
 * View contract exposing the upload or download option the user selected.
 */
namespace MelteRelLight.Application.Views
{
	public interface IUploadDownloadOptionScreen
	{
		string SelectedOption { get; set; }
	}
}
