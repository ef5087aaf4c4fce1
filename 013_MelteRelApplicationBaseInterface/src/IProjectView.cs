using System;

namespace MelteRel.ApplicationBase.Interface
{
   /// <summary>
   /// This interface abstracts the Project View object.
   /// </summary>
   public interface IProjectView
   {
      /// <summary>
      /// This view will be used to Display the Project.
      /// </summary>
      void ShowProject();

      /// <summary>
      /// Requests to redisplay any project information.
      /// </summary>
      void Refresh();

      /// <summary>
      /// This event should be raised by any loader module when the user selects
      /// a device from the device selection tree view.
      /// </summary>
      event EventHandler DeviceSelectionChanged;
   }
}
