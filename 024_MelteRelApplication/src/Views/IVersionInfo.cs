/*
 * View contract for a version screen showing title, description lines, image, help path and a
 * button.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MelteRel.Application.Views
{
	public interface IVersionInfo
	{
		List<string> Description { get; set; }
		string Title { get; set; }
		string ButtonText { get; set; }
		string HelpPath { get; set; }
		/// <summary>
		/// ButtonImage and ButtonIcon are write-only, so callers cannot read them back.
		/// </summary>
		string ButtonImage { set; }
		Icon ButtonIcon { set; }
		Image Image { get; set; }
	}
}
