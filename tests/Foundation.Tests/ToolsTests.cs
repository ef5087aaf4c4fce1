/*
 * Checks two helpers: loading a type by full name from a built DLL, and parsing objects into text
 * or integers with fallbacks on bad input.
 */
using System;
using System.IO;
using PermissionProvider;
using Tools.Extensions;
using Tools.Reflection;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void LoadInstanciatesATypeOfABuiltAssemblyByName()
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PermissionProvider.dll");
        Assert.IsType<AccessSettings>(Load.InstanciateByReflection(path, "PermissionProvider.AccessSettings"));
        Assert.Null(Load.InstanciateByReflection(path, "PermissionProvider.Missing"));
    }

    [Fact]
    public void ObjectXParsesNullAndBadTextSafely()
    {
        Assert.Equal("", ObjectX.ParseNaE(null));
        Assert.Equal("12", ObjectX.ParseNaE(12));
        Assert.Equal(42, ObjectX.ParseNaZ("42"));
        // Text that is not a whole number gives 0 rather than a rounded value.
        Assert.Equal(0, ObjectX.ParseNaZ("3.5"));
        Assert.Equal(0, ObjectX.ParseNaZ(null));
    }
}
