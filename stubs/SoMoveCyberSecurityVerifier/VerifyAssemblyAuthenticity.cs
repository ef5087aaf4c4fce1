// Stand-in for the maker's assembly-authenticity verifier (SoMoveCyberSecurityVerifier). It checks
// that every assembly of the program carries the launcher's own public key token. The program's
// assemblies are those the launcher references, directly or through one another, that lie in the
// launcher's folder and were referenced as the launcher's publisher's (no token, or the launcher's
// token); outside libraries, referenced under their own publishers' tokens, are not checked. Built
// unsigned here, all tokens are empty and agree; a mismatch fails the start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;

namespace SoMoveCyberSecurityVerifier
{
    public class VerifyAssemblyAuthenticity
    {
        /// <summary>Checks the launcher (the entry assembly) and the program's assemblies beside it.</summary>
        public void InitializeAuthenticity()
        {
            InitializeAuthenticity(Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly());
        }

        /// <summary>Throws a SecurityException naming the first program assembly whose token differs from the launcher's.</summary>
        public void InitializeAuthenticity(Assembly launcher)
        {
            string folder = Path.GetDirectoryName(launcher.Location);
            string expected = Token(launcher.GetName());
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { launcher.GetName().Name };
            var pending = new Queue<AssemblyName>(launcher.GetReferencedAssemblies());

            while (pending.Count > 0)
            {
                AssemblyName reference = pending.Dequeue();
                string referencedToken = Token(reference);
                if (!seen.Add(reference.Name) || (referencedToken.Length != 0 && referencedToken != expected))
                {
                    continue;
                }

                string file = FindFile(folder, reference.Name);
                if (file == null)
                {
                    continue;
                }

                if (Token(AssemblyName.GetAssemblyName(file)) != expected)
                {
                    throw new SecurityException(string.Format(
                        "Assembly '{0}' is not signed like the launcher; the program will not start.", file));
                }

                foreach (AssemblyName next in Assembly.ReflectionOnlyLoadFrom(file).GetReferencedAssemblies())
                {
                    pending.Enqueue(next);
                }
            }
        }

        private static string FindFile(string folder, string name)
        {
            foreach (string extension in new[] { ".dll", ".exe" })
            {
                string file = Path.Combine(folder, name + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        private static string Token(AssemblyName name)
        {
            byte[] token = name.GetPublicKeyToken();
            return token == null ? string.Empty : BitConverter.ToString(token);
        }
    }
}
