/*
 * Writes and reads package files through System.IO.Packaging. Writing creates one part and one
 * package-level relationship for each PackageHelper. Reading opens the package read-only, keeps it
 * in a static field and returns one PackageHelper per part with that part's open stream.
 * PackageClose closes whichever package the field holds.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using Microsoft.Win32;
using MelteRel.StorageManager.Properties;

namespace MelteRel.StorageManager
{
    public class StoragePackager
    {
        private const string mimeTypeRegistryKey = "Content Type";
        /// <summary>
        /// The package from the most recent GetDataFromPackage call. The part streams handed out by
        /// that call belong to it.
        /// </summary>
        private static Package pack;

        /// <summary>
        /// FileMode.Create replaces any existing file. A part that throws
        /// InvalidOperationException, such as one with a duplicate part URI, is skipped along with
        /// its relationship, and the remaining parts are still written. An empty name or a null
        /// collection throws ArgumentNullException before the file is touched.
        /// </summary>
        public static void PackageProjectData(Collection<PackageHelper> packageHelperCollection, string packageName)
        {
            if (String.IsNullOrEmpty(packageName))
            {
                throw new ArgumentNullException(Resources.Exception_ProjectNameCannotbeEmpty);
            }
            if (packageHelperCollection == null)
            {
                throw new ArgumentNullException(string.Format("{0} " + Resources.Exception_DataCannotbeNull, "PackageHelperCollection"));
            }
            try
            {
                //filename is the package name
                using (Package package = Package.Open(packageName, FileMode.Create))
                {
                    // Read the (still empty) relationships once: Mono's Package otherwise parses the
                    // relationship part it has just created, empty, at the first CreateRelationship.
                    package.GetRelationships();
                    foreach (PackageHelper packageHelper in packageHelperCollection)
                    {
                        try
                        {
                            string itemName = Path.GetFileName(packageHelper.PackageItem);
                            // "/" rather than a backslash: .NET turns either into "/Project/Project.xml", Mono keeps the backslash.
                            Uri uri = PackUriHelper.CreatePartUri(new Uri(packageHelper.PackageLocation + "/" + itemName, UriKind.Relative));
                            //create each part of the project
                            PackagePart part = package.CreatePart(uri, GetMimeTypes(itemName));
                            //write part to project
                            CopyStream(packageHelper.PackageStream, part.GetStream());
                            package.CreateRelationship(part.Uri, TargetMode.Internal,
                                                       packageHelper.Relation, packageHelper.RelationID);
                        }
                        catch (InvalidOperationException)
                        {
                            //if one file fails to copy
                        }
                    }
                    package.Flush();
                    package.Close();
                }
            }
            catch (UnauthorizedAccessException )
            {
                // Project is already open with shared read access.
                throw;
            }
           
        }

        /// <summary>
        /// Returns null if the file does not exist. Each helper carries the part's content type,
        /// its URI string and an open stream. The package stays open in the static field until
        /// PackageClose is called.
        /// </summary>
        public static Collection<PackageHelper> GetDataFromPackage(string dataPackagePath)
        {
            if (!File.Exists(dataPackagePath))
            {
                return null;
            }
            
            Collection<Stream> streamCollection = new Collection<Stream>();
            Collection<PackageHelper> attributes = new Collection<PackageHelper>();
            pack = Package.Open(dataPackagePath, FileMode.Open, FileAccess.Read);
            foreach (PackagePart packagePart in pack.GetParts())
            {
                PackageHelper packageHelper = new PackageHelper();
                packageHelper.ContentType = packagePart.ContentType;
                packageHelper.PackageStream = packagePart.GetStream();
                packageHelper.UriPath = packagePart.Uri.OriginalString;
                attributes.Add(packageHelper);
                streamCollection.Add(packagePart.GetStream());
            }
            return attributes;
        }
        /// <summary>
        /// Closes the last opened package and swallows every exception, including the one raised
        /// when no package has been opened yet.
        /// </summary>
        public static void PackageClose()
        {
            try
            {
                pack.Close();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Reads the "Content Type" value under HKEY_CLASSES_ROOT for the lower-cased extension. If
        /// there is no key or no value, it returns the fallback type.
        /// </summary>
        private static string GetMimeTypes(string Filename)
        {
            string stMimeType = StorageConstants.MimeType;
            string extension = (Path.GetExtension(Filename)).ToLower(CultureInfo.CurrentCulture);
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(extension);
            if (
                    ( rk != null ) 
                    && (rk.GetValue(mimeTypeRegistryKey) != null)
                )
            {
                stMimeType = rk.GetValue(mimeTypeRegistryKey).ToString();
            }
            return stMimeType;
        }
        /// <summary>
        /// A null source writes nothing and leaves the part empty. Otherwise the source is read to
        /// its end and then closed.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            if (source == null)
            {
                return;
            }
            byte[] buf = new byte[4096];
            int bytesRead;
            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
            source.Close();
        }

    }
}
