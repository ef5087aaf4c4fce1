using System;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using OEMFDTContainer.Runtime.Xml;
using MelteRel.Modbus;

namespace MelteRel.Application.Helpers
{
	public static class Utility
	{
		/// <summary>
		/// Get Instance ID for a function in a DTM
		/// </summary>
		/// <param name="functionName"></param>
		/// <param name="deviceBase"></param>
		public static string GetFunctionID(string functionName, IDeviceBase deviceBase)
		{
			// "-1" means a bad argument. Null means the DTM does not define the function.
			if (deviceBase == null)
				return "-1";
			if (string.IsNullOrEmpty(functionName))
				return "-1";
			string ret = null;
			// The proxy is disposed even on the early return from inside the loop.
			using (IDTMProxy proxy = deviceBase.DTMListItem.OpenDTM())
			{
				var xmlDoc = proxy.DTMFunctions;
				//Loop Through the list of functions to check if the function requested has been defined in the SCP.

				foreach (DTMFunction function in xmlDoc.Functions)
				{
					//If found then populate the Function ID 
					if (String.Compare(function.Name, functionName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// The first match wins; names are compared without case.
						return function.FunctionID.ToString();
					}

				}
			}
			return ret;
		}

		public static bool FunctionNameExists(string functionName, IDeviceBase deviceBase)
		{
			var functionNameExists = false;

			// Unlike GetFunctionID, a null device is not checked here. The loop keeps going after
			// a match, and the result is only whether one was found.
			using (IDTMProxy proxy = deviceBase.DTMListItem.OpenDTM())
			{
				for (int i = 0; i < proxy.DTMFunctions.Functions.Length; i++)
				{
					if (String.Compare(proxy.DTMFunctions.Functions[i].Name, functionName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						functionNameExists = true;
					}
				}
			}
			return functionNameExists;
		}

		public static bool DtmIsInCatalog(ICatalogService catalogService, ScanIdentificationInfo currentScanInfo)
		{
			var isInCatalog = false;
			if (catalogService != null && currentScanInfo != null)
			{
				var matchingDeviceTypes = catalogService.GetMatchingDeviceTypes(currentScanInfo);
				foreach (var device in matchingDeviceTypes)
				{
					// True if any matching device type has catalog identification data. No
					// matches, or null arguments, give false.
					isInCatalog |= device.IdentificationFromCatalog != null;
				}
			}

			return isInCatalog;
		}

		/// <summary>
		/// Writes the full address to the target network variable, then the last octet as the scan
		/// configuration. Failures are passed on to the caller.
		/// </summary>
		public static void UpdateCommSettings(IConnectionPoint connectionPoint,string ipAddress)
		{
			try
			{
				if (connectionPoint != null)
				{
					var xpath =
						string.Format(
							"./ns:FDT/ns:DtmDevice/ns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='{0}']/fdt:Value/fdt:Display",
							"P_TargetNetwork_ID");

					// Built before the first write, so an address with fewer than three dots leaves
					// the device unchanged.
					var scanConfiguration = string.Format("S;{0};;", GetSingleAddress(ipAddress));
					ModbusHelper.WriteDeviceParameterXML(connectionPoint, xpath,
					                                     ipAddress, "string");

					xpath =
						string.Format(
							"./ns:FDT/ns:DtmDevice/ns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='{0}']/fdt:Value/fdt:Display",
							"P_ScanConfiguration_ID");
					ModbusHelper.WriteDeviceParameterXML(connectionPoint, xpath,
					                                     scanConfiguration, "string");
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public static string GetSingleAddress(string ipAddress)
		{
			var toReturn = string.Empty;
			// Text with fewer than three dots throws IndexOutOfRangeException here; only a null
			// address is handled, and it returns empty.
			var lastAddress = ipAddress?.Split('.')[3];
			if (!string.IsNullOrEmpty(lastAddress))
			{
				toReturn = lastAddress;
			}
			return toReturn;
		}
	}
}
