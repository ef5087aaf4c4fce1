/*
 * Holds the hosted-tool settings in XML form: a root element "ToolHostSettings" with one
 * "HostToolInfo" entry per tool, each giving a name, tooltip, path and parameter.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelteRel.ApplicationBase.Common.Views
{
	[XmlRoot(ElementName = "ToolHostSettings")]
	public class ToolHostingData
	{
		private List<ToolHostingInfo> list;

		public ToolHostingData()
		{
			list = new List<ToolHostingInfo>();
		}

		[XmlElement("HostToolInfo")]
		public List<ToolHostingInfo> ToolHostList
		{
			get { return list; }
			set { list = value; }
		}
	}


	public class ToolHostingInfo
	{
		/// <summary>
		/// A new GUID is created for each instance. Because Id has no setter, XmlSerializer neither
		/// writes nor reads it, so a loaded entry receives a new value.
		/// </summary>
		readonly string guid;

		public ToolHostingInfo()
		{
			guid = Guid.NewGuid().ToString();
		}

		[XmlElement("ID")]
		public string Id
		{
			get { return guid; }
		}
		[XmlElement("Name")]
		public string Name { get; set; }

		[XmlElement("Tooltip")]
		public string Tooltip { get; set; }

		[XmlElement("Path")]
		public string Path { get; set; }

		[XmlElement("Parameter")]
		public string Parameter { get; set; }
	}
}
