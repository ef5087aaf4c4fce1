namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Serves the update of DTM's elements based on the available info in the DTM's data. The objects in DTC are visitable and only the dtc needs to know how to update its property.
    /// </summary>
    public interface IVisitable
    {

        /// <summary>
        /// Only updates the status of the visitable object if te visitable object is NOT dirty and might be updated.
        /// This method is useful to update the display in the UI.
        /// </summary>
        bool VisitForUpdate(object data);

        /// <summary>
        /// Updates the visitable object to what is contained in the incoming dtm data. This will unconditionlly update the object even if it is valid, because we know the data is valid. 
        /// This method is useful when saving a dirty data so the status is cleared and in sync with the DTM data.
        /// </summary>
        bool VisitToUpdate(object data);
    }
}
