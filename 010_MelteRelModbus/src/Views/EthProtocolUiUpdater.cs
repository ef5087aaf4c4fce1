/*
 * Restores saved protocol settings from an exported DTM file in the program data directory. It
 * imports the file into the active project as a temporary DTM, opens it to copy out its parameter
 * XML, and then removes it again. Null comes back when the file is absent, the project has no DTM
 * list, or the import yields no item.
 */
namespace MelteRel.Modbus.Views
{
	using System.IO;
	using ApplicationBase.Common;
	using ApplicationBase.Common.DataObjects;
	using ApplicationBase.Common.Helpers;
	using ApplicationBase.Interface.Services;
	using OEMFDTContainer.Runtime;
	using OEMFDTContainer.Runtime.Xml;
	public class EthProtocolUiUpdater
	{
		/// <summary>   Tries the restore setting. </summary>
		/// <param name="projectService">   The project service. </param>
		/// <param name="protocolFile">     The protocol file. </param>
		/// <returns>   The dtm settings. </returns>
		protected DTMParameterXml GetPersistedSettings(IProjectService projectService, string protocolFile)
		{
			DTMParameterXml dtmSettings = null;
			var tempDtmFile = Path.Combine(Utility.ProgramDataDirectory, protocolFile);
			string dataXML = string.Empty;
			if (File.Exists(tempDtmFile))
			{
				dataXML = FileHelper.ReadAllText(tempDtmFile);
				DTMImportExportData dataDtm = new DTMImportExportData();
				dataDtm.ImportFromXML(dataXML);
				IDTMListItem newDtm = null;
				if (projectService.ActiveProject.ProjectInternal.DTMs != null)
				{
					newDtm = projectService.ActiveProject.ProjectInternal.DTMs.ImportDTM(dataDtm);
				}
				if (newDtm != null)
				{
					// The proxy is disposed before the DTM is removed, so removal happens only
					// after the parameters have been copied.
					using (IDTMProxy dtm = newDtm.OpenDTM())
					{
						string xPath = "amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;amp;";
						dtmSettings = new DTMParameterXml(dtm.DTMParameters.FDTXml.Replace(xPath, "amp;"));
					}
					projectService.ActiveProject.ProjectInternal.DTMs.RemoveDTM(newDtm.DTMID, true);
				}
			}
			return dtmSettings;
		}
	}
}
