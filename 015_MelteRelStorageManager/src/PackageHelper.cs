/*
 * Carries one package part between ProjectAssembler and StoragePackager. On save, the assembler
 * fills in the item name, the location folder, the relationship type and ID, and a source stream.
 * On load, the packager fills in the content type, the part URI and an open part stream. Every
 * property is a plain get and set over its backing field, with no checks.
 */
using System.IO;
using System.IO.Packaging;

namespace MelteRel.StorageManager
{
    /// <summary>
    /// The Comparision between Package Parts requires a Stream containing the packagepart 
    /// and the packagepart respecively
    /// </summary>
    public class PackageHelper
    {
        private string mContentType;
        private string mPackageItem;
        private string mPackageLocation;
        /// <summary>
        /// On save the packager reads this stream to its end and then closes it. On load it is a
        /// part stream that stays readable only while the package it came from is open, so the
        /// assembler copies it out before PackageClose is called.
        /// </summary>
        private Stream mPackageStream;
        private string mPackageString;
        private string mRelation;
        private string mRelationID;
        private string mUriPath;

        public string PackageLocation
        {
            get { return mPackageLocation; }
            set { mPackageLocation = value; }
        }

        public string PackageItem
        {
            get { return mPackageItem; }
            set { mPackageItem = value; }
        }

        public string RelationID
        {
            get { return mRelationID; }
            set { mRelationID = value; }
        }

        public string Relation
        {
            get { return mRelation; }
            set { mRelation = value; }
        }

        public string ContentType
        {
            get { return mContentType; }
            set { mContentType = value; }
        }

        public Stream PackageStream
        {
            get { return mPackageStream; }
            set { mPackageStream = value; }
        }

        public string PackageString
        {
            get { return mPackageString; }
            set { mPackageString = value; }
        }

        /// <summary>
        /// Set on load from the part URI's original string, such as "/Project/Project.xml". The
        /// assembler appends it directly to the extraction folder path.
        /// </summary>
        public string UriPath
        {
            get { return mUriPath; }
            set { mUriPath = value; }
        }
    }
}
