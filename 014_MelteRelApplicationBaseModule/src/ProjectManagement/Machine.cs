namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    using System;
	using System.Collections.Generic;
	using System.Reflection;

	using OEMFDTContainer.Runtime;

	using MelteRel.ApplicationBase.Interface.ProjectManagement;
	using MelteRel.ApplicationBase.Interface.Services;
	using MelteRel.ApplicationBase.Interface;

    /// <summary>
    /// Summary description for Machine.
    /// </summary>
	public class Machine: IMachine, IDisposable
	{
		private string id;
		private string name;
		private readonly List<ILogicalDevice> devices = new List<ILogicalDevice>();
		private readonly List<IConnectionPoint> connectionPoints = new List<IConnectionPoint>();
		/// <summary>
		/// Initializes a new instance of the <see cref="Machine"/> class.
		/// </summary>
		public Machine() : this(Helper.GenerateUniqueId("M"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Machine"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		public Machine(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Machine"/> class.
		/// </summary>
		/// <param name="frameProject">The frame project.</param>
		public Machine(IFrameProject frameProject)
		{
			id = Helper.GenerateUniqueId("M");
			
			// Only fieldbus DTMs become logical devices. Gateways become connection points only if
			// their ProgID resolves to a registered COM type. All other DTM types are skipped.
			foreach(IDTMListItem dtmListItem in frameProject.DTMs)
			{
				DTMType type = dtmListItem.DTMDeviceTypeInfo.DTMType;
				if (type == DTMType.Device)
				{
					ILogicalDevice device = new GenericLogicalDevice(dtmListItem);
					devices.Add(device);
				}
				//creates connection points from dtm name
				else if((type == DTMType.Communication) && MelteRel.ApplicationBase.Interface.Helper.GetTypeFromProgID(dtmListItem.DTMDeviceTypeInfo.DTMProgID) != null)
				{
					IConnectionPoint connectionPoint = new GenericConnectionPoint(dtmListItem);
					connectionPoints.Add(connectionPoint);
				}
			}
		}


		#region IMachine Members

		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		/// <summary>
		/// Gets the devices.
		/// </summary>
		public List<ILogicalDevice> Devices
		{
			get
			{
				return devices;
			}
		}
		/// <summary>
		/// Gets the connection points.
		/// </summary>
		public List<IConnectionPoint> ConnectionPoints
		{
			get
			{
				return connectionPoints;
			}

		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}



		protected virtual void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (devices != null)
                {
                    // Disposing only empties the lists. The devices and connection points
                    // themselves are not disposed here.
                    devices.Clear();
                }

                if (connectionPoints != null)
                {
                    connectionPoints.Clear();
                }
            }
		}
		#endregion
	}
}
