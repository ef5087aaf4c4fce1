using System;
using System.Globalization;

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Indicates a version format "4.40" for the product
    /// A product class e.g. Premiun plus "-P" and a build version suffix like "-D109"
    /// , which are both optional.
    /// </summary>
    public class ProductVersion
    {
        #region Fields

        int build;

        int major;

        int minor;

        int revision;

        private string productClass;
        #endregion // Fields

        #region Construction

        /// <exclude/>
        public ProductVersion()
        {
            // The parameterless form means version 0.0 with build and revision undefined (-1).
            build = -1;
            revision = -1;
            major = 0;
            minor = 0;
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        ///     Gets the value of the revision component of the version number for the current <see cref="ProductVersion" /> object.
        /// </summary>
        /// <returns>
        ///     The revision number, or -1 if the revision number is undefined.
        /// </returns>
        /// <example>
        ///     The following example demonstrates the <see cref="P:ProductVersion.Revision" /> property.
        ///     <code lang="CS">
        /// ProductVersion version = new ProductVersion("1.1.2.4");
        /// Console.WriteLine("Major:      {0}", version.Major);
        /// Console.WriteLine("Minor:      {0}", version.Minor);
        /// Console.WriteLine("Build:      {0}", version.Build);
        /// Console.WriteLine("Revision:   {0}", version.Revision);
        /// </code>
        ///     <code lang="VB">
        /// Dim version As ProductVersion = New ProductVersion("1.1.2.4")
        /// Console.WriteLine("Major:      {0}", version.Major)
        /// Console.WriteLine("Minor:      {0}", version.Minor)
        /// Console.WriteLine("Build:      {0}", version.Build)
        /// Console.WriteLine("Revision:   {0}", version.Revision)
        /// </code>
        /// </example>
        public int Revision
        {
            get { return revision; }
        }

        /// <summary>
        ///     Gets the value of the minor component of the version number for the current <see cref="ProductVersion" /> object.
        /// </summary>
        /// <returns>
        ///     The minor version number for the current <see cref="ProductVersion" />.
        /// </returns>
        /// <example>
        ///     The following example demonstrates the <see cref="P:ProductVersion.Minor" /> property.
        ///     <code lang="CS">
        /// ProductVersion version = new ProductVersion("1.1.2.4");
        /// Console.WriteLine("Major:      {0}", version.Major);
        /// Console.WriteLine("Minor:      {0}", version.Minor);
        /// Console.WriteLine("Build:      {0}", version.Build);
        /// Console.WriteLine("Revision:   {0}", version.Revision);
        /// </code>
        ///     <code lang="VB">
        /// Dim version As ProductVersion = New ProductVersion("1.1.2.4")
        /// Console.WriteLine("Major:      {0}", version.Major)
        /// Console.WriteLine("Minor:      {0}", version.Minor)
        /// Console.WriteLine("Build:      {0}", version.Build)
        /// Console.WriteLine("Revision:   {0}", version.Revision)
        /// </code>
        /// </example>
        public int Minor
        {
            get { return minor; }
        }

        /// <summary>
        ///     Gets the value of the major component of the version number for the current <see cref="ProductVersion" /> object.
        /// </summary>
        /// <returns>
        ///     The major version number for the current <see cref="ProductVersion" />.
        /// </returns>
        /// <example>
        ///     The following example demonstrates the <see cref="P:ProductVersion.Major" /> property.
        ///     <code lang="CS">
        /// ProductVersion version = new ProductVersion("1.1.2.4");
        /// Console.WriteLine("Major:      {0}", version.Major);
        /// Console.WriteLine("Minor:      {0}", version.Minor);
        /// Console.WriteLine("Build:      {0}", version.Build);
        /// Console.WriteLine("Revision:   {0}", version.Revision);
        /// </code>
        ///     <code lang="VB">
        /// Dim version As ProductVersion = New ProductVersion("1.1.2.4")
        /// Console.WriteLine("Major:      {0}", version.Major)
        /// Console.WriteLine("Minor:      {0}", version.Minor)
        /// Console.WriteLine("Build:      {0}", version.Build)
        /// Console.WriteLine("Revision:   {0}", version.Revision)
        /// </code>
        /// </example>
        public int Major
        {
            get { return major; }
        }

        /// <summary>
        ///     Gets the value of the build component of the version number for the current <see cref="ProductVersion" /> object.
        /// </summary>
        /// <returns>
        ///     The build number, or -1 if the build number is undefined.
        /// </returns>
        /// <example>
        ///     The following example demonstrates the <see cref="P:ProductVersion.Build" /> property.
        ///     <code lang="CS">
        /// ProductVersion version = new ProductVersion("1.1.2.4");
        /// Console.WriteLine("Major:      {0}", version.Major);
        /// Console.WriteLine("Minor:      {0}", version.Minor);
        /// Console.WriteLine("Build:      {0}", version.Build);
        /// Console.WriteLine("Revision:   {0}", version.Revision);
        /// </code>
        ///     <code lang="VB">
        /// Dim version As ProductVersion = New ProductVersion("1.1.2.4")
        /// Console.WriteLine("Major:      {0}", version.Major)
        /// Console.WriteLine("Minor:      {0}", version.Minor)
        /// Console.WriteLine("Build:      {0}", version.Build)
        /// Console.WriteLine("Revision:   {0}", version.Revision)
        /// </code>
        /// </example>
        public int Build
        {
            get { return build; }
        }

        /// <summary>
        /// Parsing never fills this property. It is only set through the setter, and is null
        /// otherwise.
        /// </summary>
        public string ProductClass
        {
            get { return productClass; }
            set { productClass = value; }
        }


        #endregion // Properties


        #region Public Methods

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProductVersion" /> class using the specified product version
        /// </summary>
        /// <param name="version"></param>
        public ProductVersion(string version)
        {
            // These stay -1 when the string has only two or three parts.
            build = -1;
            revision = -1;
            
            if(version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Example: "4.40.2" gives major 4, minor 40, build 2, revision -1. Parts are compared
            // as integers, so "4.40" has minor 40, not 4. Each part must be a plain integer:
            // int.Parse throws FormatException otherwise, and OverflowException beyond the Int32
            // range.
            string[] parsed = version.Split(new[] { '.' });
            int length = parsed.Length;

            // A single part such as "4", or five or more parts, is rejected.
            if (length < 2 || length > 4)
            {
                throw new ArgumentException("version");
            }
            
            major = int.Parse(parsed[0], CultureInfo.InvariantCulture);
            
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            minor = int.Parse(parsed[1], CultureInfo.InvariantCulture);
            
            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("version");
            }

            // After removing major and minor, length counts the optional parts: 0, 1 or 2.
            length -= 2;
            
            if (length > 0)
            {
                build = int.Parse(parsed[2], CultureInfo.InvariantCulture);
                
                if (build < 0)
                {
                    throw new ArgumentOutOfRangeException("build");
                }

                length--;
                
                if (length > 0)
                {
                    revision = int.Parse(parsed[3], CultureInfo.InvariantCulture);
                    
                    if (revision < 0)
                    {
                        throw new ArgumentOutOfRangeException("Revision");
                    }
                }
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProductVersion" /> class using the specified major, minor, build, and revision numbers.
        /// </summary>
        /// <param name="major">The major version number. </param>
        /// <param name="minor">The minor version number.</param>
        /// <param name="build">The build number.</param>
        /// <param name="revision">The revision number.</param>
        /// <example>
        ///     The following example demonstrates the <see cref="M:ProductVersion.#ctor(System.Int32,System.Int32,System.Int32,System.Int32)" />
        ///     constructor.
        ///     <code lang="CS">
        /// ProductVersion verInfo = new ProductVersion(1, 1, 2, 4);
        /// Console.WriteLine("Build:   {0}", verInfo.Build);
        /// </code>
        ///     <code lang="VB">
        /// Dim verInfo As ProductVersion = New ProductVersion(1, 1, 2, 4)
        /// Console.WriteLine("Build:   {0}", verInfo.Build)
        /// </code>
        /// </example>
        public ProductVersion(int major, int minor, int build, int revision)
        {
            // All four values must be non-negative here, so a build or revision of -1 (undefined)
            // can only come from parsing a string or from the parameterless constructor.
            this.build = -1;
            this.revision = -1;

            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major");
            }

            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor");
            }

            if (build < 0)
            {
                throw new ArgumentOutOfRangeException("build");
            }

            if (revision < 0)
            {
                throw new ArgumentOutOfRangeException("revision");
            }

            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProductVersion" /> class using the specified major and minor values.
        /// </summary>
        /// <param name="major">The major version number. </param>
        /// <param name="minor">The minor version number.</param>
        /// <example>
        ///     The following example demonstrates the <see cref="M:ProductVersion.#ctor(System.Int32,System.Int32)" /> constructor.
        ///     <code lang="CS">
        /// ProductVersion verInfo = new ProductVersion(1, 1);
        /// Console.WriteLine("Minor:   {0}", verInfo.Minor);
        /// </code>
        ///     <code lang="VB">
        /// Dim verInfo As ProductVersion = New ProductVersion(1, 1)
        /// Console.WriteLine("Minor:   {0}", verInfo.Minor)
        /// </code>
        /// </example>
        public ProductVersion(int major, int minor)
            : this(major, minor, 0, 0)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProductVersion" /> class using the specified major value.
        /// </summary>
        /// <param name="major">The major version number. </param>
        public ProductVersion(int major)
            : this(major, 0, 0, 0)
        {
        }
        #endregion
    }
}
