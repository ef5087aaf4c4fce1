/*
 * Supplies the branding and identity data that the shell reads through IToolIdentity. Most members
 * return strings and images straight from the launcher's resources. Version strings are built from
 * the executing assembly's version, and the splash colours are fixed values. The only state is the
 * tool data folder, which the constructor picks once from application settings and creates on
 * disk, so every later read of ToolDataPath returns that same folder.
 */
using System;
using System.Reflection;
using ZallanexElectric.Cet.LookAndFeel;
using MelteRel.Launcher.Properties;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.ObjectBuilder;
using System.IO;

namespace MelteRel.Launcher
{
    public class BrandLabelService : IToolIdentity
    {
        /// <summary>
        /// Set only in the constructor and never changed afterwards, so ToolDataPath always reports
        /// the folder that was chosen and created when the service was built.
        /// </summary>
        private readonly string toolDataPath = string.Empty;

        private const string EXECUTABLE_PATH = "ExecutablePath";
        private const string COMMON_APP_DATA_PATH = "LocalUserAppDataPath";
        private const string CUSTOM_PATH = "Custom";

        /// <summary>
        /// The hint setting chooses the folder. "ExecutablePath" gives the startup folder, "Custom"
        /// gives the FdtSchemaPath setting, and any other value, including the unused
        /// "LocalUserAppDataPath" constant, falls through to the per-user application data folder.
        /// </summary>
        [InjectionConstructor]
        public BrandLabelService()
        {
            string pathHint = Settings.Default.FdtSchemaPathHint;

            if (pathHint == EXECUTABLE_PATH)
            {
                toolDataPath = Application.StartupPath;
            }
            else if (pathHint == CUSTOM_PATH)
            {
                toolDataPath = Settings.Default.FdtSchemaPath;
            }
            else
            {
                // Default branch: any hint that is not matched exactly, including a misspelled or
                // empty one, ends up here.
                toolDataPath = Application.LocalUserAppDataPath;
            }

            // The folder is created when it is missing, so consumers can write into ToolDataPath
            // without checking first. An empty Custom path would make CreateDirectory throw, and
            // the constructor would fail.
            if (!Directory.Exists(toolDataPath))
            {
                Directory.CreateDirectory(toolDataPath);
            }
        }

        #region IToolIdentity Members

        public string ProgramName
        {
            get
            {
                return Resources.DT_ApplicationName;
            }
        }

        public string ProgramVersion
        {
            get
            {
                Assembly lauchAssembly = Assembly.GetExecutingAssembly();
                string productVersion = string.Empty;
                Version version = lauchAssembly.GetName().Version;

                productVersion = string.Format(Resources.DT_BuildVersionFormat,
                    version.Major,
                    version.Minor,
                    version.Build,
                    version.Revision);

                return productVersion;
            }
        }

        public string Determinant
        {
            get
            {
                return Resources.DT_DeterminantVersion;
            }
        }

        public PrgQualityLevel ProductQualityLevel
        {
            get { return PrgQualityLevel.OFFICIAL; }
        }

        public string DevelopmentVersion
        {
            get
            {
                Assembly lauchAssembly = Assembly.GetExecutingAssembly();
                string internalVersion = lauchAssembly.GetName().Version.ToString();
                return internalVersion;
            }
        }

        public string AboutURLText
        {
            get
            {
                return Resources.DT_AbourURLText;
            }
        }

        public string AboutURL
        {
            get
            {
                return Resources.DT_AboutURL;
            }
        }

        public string ToolStripText
        {
            get
            {
                return Resources.DT_ToolStripURLText;
            }
        }

        public string ToolStripURL
        {
            get
            {
                return Resources.DT_ToolStripURL;
            }
        }

        public string RegisterURL
        {
            get
            {
                return Resources.DT_RegistrationURL;
            }
        }

        /// <summary>
        /// Returns the application logo icon resource itself.
        /// </summary>
        public Icon MainIcon
        {
            get
            {
                Icon icon = new Icon(Resources.Img_ApplicationLogo, Resources.Img_ApplicationLogo.Width, Resources.Img_ApplicationLogo.Height);
                return Resources.Img_ApplicationLogo;
            }
        }

        /// <summary>
        /// ToolStripLogo, DesktopImage and SplashBrandLogoImage all return the same splash logo
        /// resource, so replacing that resource changes all three.
        /// </summary>
        public Image ToolStripLogo
        {
            get
            {
                return Resources.Img_BrandLogo_Splash;
            }
        }

        public Image DesktopImage
        {
            get
            {
                return Resources.Img_BrandLogo_Splash;
            }
        }

        public Image BrandTagImage
        {
            get
            {
                return Resources.Img_Brand_tag;
            }
        }

        /// <summary>
        /// The second Obsolete argument is true, so any code that references this property fails to
        /// compile instead of getting a warning.
        /// </summary>
        [Obsolete("This method is obsolete use AboutBrandLogoImage and SplashBrandLogoImage Instead", true)]
        public Image BrandLogoImage
        {
            get
            {
                return Resources.Img_BrandLogo_Splash;
            }
        }

        public string ToolDataPath
        {
            get
            {
                return toolDataPath;
            }
        }

        /// <summary>
        /// About box Logo.
        /// Expected image size is 85x55
        /// </summary>
        public Image AboutBrandLogoImage
        {
            get
            {
                return Resources.Img_BrandLogo_AboutBox;
            }
        }

        /// <summary>
        /// Copyright information.
        /// </summary>
        public string Copyright
        {
            get { return Resources.DT_CopyRight1; }
        }

        public string Copyright2
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Application slogan
        /// </summary>
        public string Slogan
        {
            get { return Resources.DT_ApplicationSlogan; }
        }

        /// <summary>
        /// The background color of the splash screen.
        /// </summary>
        public Color SplashBackground
        {
            // A fixed opaque colour given as red, green and blue components. The alpha channel
            // defaults to 255.
            get { return Color.FromArgb(50, 173, 60); }
        }

        /// <summary>
        /// The color that should be used for title on the splash screen.
        /// </summary>
        public Color TitleForegroundColor
        {
            get { return Color.White; }
        }

        /// <summary>
        /// The color that should be used for text on the splash screen.
        /// </summary>
        public Color TextForegroundColor
        {
            get { return Color.White; }
        }

        /// <summary>
        /// Return the splash screen brand logo image
        /// </summary>
        public Image SplashBrandLogoImage
        {
            get
            {
                return Resources.Img_BrandLogo_Splash;
            }
        }
        #endregion
    }
}
