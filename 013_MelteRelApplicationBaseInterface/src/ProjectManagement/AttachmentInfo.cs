/*
 * Describes one attachment: its identity, type, content type, comments and storage path. Each new
 * instance gets an id at construction. All other fields stay at their defaults (null or the first
 * AttachmentType value) until callers set them.
 */
namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    public class AttachmentInfo
    {
        private string id;
        private string name;
        private AttachmentType attachmentType;
        private string contentType;
        private string comments;
        private string path;

        public AttachmentInfo()
        {
            // Helper.GenerateUniqueId yields "AT" plus the first 16 of the 32 lowercase hex digits
            // of a new GUID. That gives an 18-character id.
            id = Helper.GenerateUniqueId("AT");
        }

        public string ID
        {
            get
            {
                return id;
            }
            // The setter replaces the generated id without any format or uniqueness check.
            set
            {
                id = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public AttachmentType AttachmentType
        {
            get
            {
                return attachmentType;
            }
            set
            {
                attachmentType = value;
            }
        }
        public string ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
            }
        }
        public string Comments
        {
            get
            {
                return comments;
            }
            set
            {
                comments = value;
            }
        }
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
    }
}
