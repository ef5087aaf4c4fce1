namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Defines progress type values.
    /// </summary>
    public enum ProjectProgressType
    {
        /// <summary>
        /// OpeningProject is value zero, so it is what a default ProjectProgressType holds.
        /// </summary>
        OpeningProject,
        ClosingProject,
        SavingProject,
        CatalogBuild,
        DtmAddition,
        Scan
    }
}
