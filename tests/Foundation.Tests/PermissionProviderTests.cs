using System;
using System.IO;
using PermissionProvider;
using Xunit;

public class PermissionProviderTests
{
    // Mono has no folder ACLs: GetAccessControl throws PlatformNotSupportedException after the
    // folder is created, so under Mono only the creation can be seen.
    [Fact]
    public void SetPermissionsCreatesTheFolder()
    {
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string folder = Path.Combine(root, "shared");
        Exception error = Record.Exception(() => new AccessSettings().SetPermissions(folder));
        Assert.True(error == null || error is PlatformNotSupportedException, error?.ToString());
        Assert.True(Directory.Exists(folder));
        Directory.Delete(root, true);
    }
}
