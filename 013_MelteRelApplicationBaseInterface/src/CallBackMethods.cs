namespace MelteRel.ApplicationBase.Interface
{
    /// <summary>
    /// Represents the method that handles event notification that the catalog data has changed.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    public delegate void CatalogueChangedEventHandler(object sender);

    /// <summary>
    /// Represents the method that handles event notification that the catalog was successfully updated.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="resultMessage">The string containing relevant details.</param>
    public delegate void CatalogueUpdatedEventHandler(object sender, string resultMessage);
}
