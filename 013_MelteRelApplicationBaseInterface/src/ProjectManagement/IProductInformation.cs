namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using System;
    using MelteRel.ApplicationBase.Interface.Data;
    using OEMFDTContainer.Runtime.Callbacks;
    #region Using Directives
    #endregion

    /// <summary>
    /// Product information
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>
        /// Name of the product
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Product version
        /// </summary>
        ProductVersion Version { get; set; }

        /// <summary>
        /// Whether the product is branded
        /// </summary>
        bool Branded { get; set; }

        /// <summary>
        /// Custom name if branded
        /// </summary>
        string CustomBrandName { get; set; }

        /// <summary>
        /// The product manufacturer
        /// </summary>
        string Company { get; set; }
    }
}
