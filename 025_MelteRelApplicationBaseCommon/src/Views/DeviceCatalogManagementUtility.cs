/*
 * Stores the shared static device catalog list in a file under the program data directory with
 * BinaryFormatter and reads it back. Saving swallows every error. Loading reports success as a
 * bool and accepts only the types its binder allows.
 */
using System.IO;
using MelteRel.ApplicationBase.Common.src.Views;
using MelteRel.ApplicationBase.Infrastructure;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelteRel.ApplicationBase.Common.Views
{    
    public static class DeviceCatalogManagementUtility
    {
        /// <summary>
        /// Starts as an empty list, so callers see an empty catalog rather than null until a load
        /// succeeds.
        /// </summary>
        static DeviceCatalogDataInfoList _deviceCatalogDataInfoList = new DeviceCatalogDataInfoList();

        public static void SaveDeviceMovement()
        {
            Stream mystream = null;
            try
            {
                /* get the directory */
                string myDir = Utility.ProgramDataDirectory;
                string mypath = Path.Combine(myDir, "DeviceCatalogInfo.xml");
                // If the directory is missing, nothing is written and no error surfaces.
                if (Directory.Exists(myDir))
                {
					/* This will create a new one if it doesn't exist */
					mystream = File.Open(mypath, FileMode.OpenOrCreate);
                    BinaryFormatter Bmap = new BinaryFormatter();
                    // The list is serialized through the DeviceCatalogDataList property, so it
                    // saves whatever list was last assigned or loaded.
                    Bmap.Serialize(mystream, DeviceCatalogDataList);
                }
            }
            catch (Exception)
            {
                // Don't propagate the exception. This should not happen.
            }
            finally
            {
                // Closing in finally releases the file handle even when serialization throws.
                if (mystream != null)
                {
                    mystream.Close();
                }
            }
        }

        public static DeviceCatalogDataInfoList DeviceCatalogDataList
        {
            get { return _deviceCatalogDataInfoList; }
            set { _deviceCatalogDataInfoList = value; }
        }

        public static bool LoadDeviceCatalogInformation()
        {
            bool successFlag = false;
            Stream mystream = null;
            try
            {
                /* get the file. */
                string myPath = Path.Combine(Utility.ProgramDataDirectory, "DeviceCatalogInfo.xml");
                // A missing file leaves the current list untouched and returns false.
                if (File.Exists(myPath))
                {
                    mystream = File.Open(myPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryFormatter bMap = new BinaryFormatter();                    
                    bMap.Binder = new DeviceCatalogInfoBinder();
                    // The assignment runs only after deserialization and the cast both succeed, so
                    // any failure keeps the previous list.
                    DeviceCatalogDataList = (DeviceCatalogDataInfoList)bMap.Deserialize(mystream);
                    successFlag = true;
                }
            }
            catch (Exception)
            {
                // Any failure, including a type rejected by the binder, ends up here as false.
                successFlag = false;
            }
            finally
            {
                if (mystream != null)
                {
                    mystream.Close();
                }
            }
            return successFlag;
        }

        /// <summary>
        /// Reads back only this assembly's types and, from the core library, the System and
        /// System.Collections.Generic types that are no delegates; any other type named in the
        /// file throws, and LoadDeviceCatalogInformation then returns false.
        /// </summary>
        private sealed class DeviceCatalogInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes an unresolvable name return null, which is then rejected the
                // same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in device catalog information: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so string[] passes because String is in
                // System.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // A generic type passes only if every argument passes, so List<T> of an outside
                // type fails.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                    return false;
                // DelegateSerializationHolder is in System and is not a delegate, so without the
                // name check the namespace test would admit it.
                return type.Assembly == typeof(DeviceCatalogDataInfoList).Assembly ||
                       (type.Assembly == typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type) &&
                        type.Name != "DelegateSerializationHolder" &&
                        (type.Namespace == "System" || type.Namespace == "System.Collections.Generic"));
            }
        }
    }
}
