/*
 * View contract that displays a list of installed DTM library entries.
 */
using System.Collections.Generic;

namespace MelteRel.Application.Views
{
	public interface IInstalledDtmInfo
	{
		void ShowInstalledDtmInfo(List<DtmLibraryInfo> installedDtmInfoList);
	}
}
