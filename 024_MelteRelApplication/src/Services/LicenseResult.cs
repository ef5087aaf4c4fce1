namespace MelteRel.Application.Services
{
    /// <summary>
    /// License result
    /// </summary>
    public class LicenseResult
    {
        /// <summary>
        /// Initializes a new instance of the LicenseResult class.
        /// </summary>
        public LicenseResult()
        {
        }

        /// <summary>
        /// Gets or sets the Feature name.
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets the Feature version.
        /// </summary>
        public string FeatureVersion { get; set; }

        /// <summary>
        /// Gets or sets the Product name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the Product version.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DetachedLicense.
        /// </summary>
        public bool IsDetachedLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is an expiring license.
        /// </summary>
        public bool IsExpiringLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is a floating license.
        /// </summary>
        public bool IsFloatingLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is a free license.
        /// </summary>
        public bool IsFreeLicense { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is a trial license.
        /// </summary>
        public bool IsTrialLicense { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets the issue date.
        /// </summary>
        public string IssueDate { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the number of days left for expiration.
        /// </summary>
        public uint ExpirationInDays { get; set; }
    }
}
