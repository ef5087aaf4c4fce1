namespace Tools.Decoders
{
    /// <summary>
    /// A decoder of an older configuration file, loaded by reflection from the Decoders folder.
    /// </summary>
    public interface IPS2FileDecoder
    {
        bool CanDecodePS2File(string path, out string deviceType);

        string DecodePS2File(string path);

        string GetLastError();
    }
}
