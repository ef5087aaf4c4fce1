using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.Authentication;

using System.IO;
using System.Security.AccessControl;

namespace PermissionProvider
{
    [ComVisibleAttribute(true)]

    public class AccessSettings
    {
        public void SetPermissions(string directoryName)
        {
            //
            // Create a directory:

            DirectoryInfo dInfo = Directory.CreateDirectory(directoryName); 


            //
            // Get the current access controls for the folder:
            DirectorySecurity dSec = dInfo.GetAccessControl();
            // Only explicit rules are read (includeExplicit true, includeInherited false), as
            // SecurityIdentifier so they can be re-added regardless of account name resolution.
            var rules = dSec.GetAccessRules(true, false, typeof(SecurityIdentifier));

            // A fresh DirectorySecurity is built so that writing it replaces the folder's explicit
            // rules with exactly this set.
            DirectorySecurity rebuiltSecurity = new DirectorySecurity();
            foreach (AuthorizationRule r in rules)
            {
                // Each rule is cast to FileSystemAccessRule, the type directory security returns.
                rebuiltSecurity.AddAccessRule((FileSystemAccessRule)r);        
            }
            
            //
            // Define the new access rule to add:
            // "The ObjectInherit and ContainerInherit flags specify inheritance of the acl by child objects and containers, respectively."
            FileSystemAccessRule worldReadRule = new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.ReadAndExecute,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);
            rebuiltSecurity.AddAccessRule(worldReadRule);
            
            // Writes the rebuilt rules back to the folder.
            dInfo.SetAccessControl(rebuiltSecurity);
        }
    }
}
