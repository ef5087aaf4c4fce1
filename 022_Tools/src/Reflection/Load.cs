using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Tools.Reflection
{
    /// <summary>
    /// Contains functions to load and instanciate dynamically objects
    /// </summary>
	public static class Load
    {
		/// <summary>
		/// Loads dynamically the assembly and search the first type that inherits from the given one.
		/// It then instanciates at runtime an instance of the type that was found to be derived from the given type.
		/// </summary>
		/// <param name="assemblyPath">String , assembly URI.</param>
		/// <param name="typeToLoad">Type, the type that the object to instanciate should derive from.</param>
		/// <returns>Object</returns>
		public static object InstanciateByReflection(string assemblyPath, Type typeToLoad) // !! Attention avec cette method on instancie le premier objet qui herite du type !!
		{
			//Un bug est apparu ici (apparemment en mode debug vs mode release) : 
			// par elieur on ne trouve pas l'assembly dans le current domaine 
			// et du coup plusieurs assembly identiques ont été chargées dans le domaine
			// du coup tous les objets ne sont pas les même au même endroit (celui de l'assm chargé en contexte)
			// et la dernière assm chargée avec le load context (qui contient tout les types instanciables)

			//On verifie jmq que l'assembly n'ai pas déjà etait chargée
			string assName = string.Empty;
            Assembly assembly = null;
			// An assembly already in the domain is reused so its types match those other code
			// already holds, instead of a second copy being loaded.
			foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					// Location throws for dynamic assemblies; they are treated as having no path
					// and never match.
					assName = ass.Location;
				}
				catch (Exception)
				{    // Cas où l'assembly appelant l'instanciation est dynamique on a levée une exception pour autant il est déjà inclus dans le domaine
					assName = string.Empty;
				}

				// Plain ordinal comparison: a path differing only in case, slashes or relative
				// form misses the loaded copy and LoadFrom is used.
				if (assName.Equals(assemblyPath))
				{
					assembly = ass;
					break;
				}

			}

            // If the assembly was not in the current domain we load it
			if (assembly == null)
			{
				assembly = Assembly.LoadFrom(assemblyPath);
			}


            // We get all the types of the assembly because we are interested by the first type implementing the typeToLoad given as argument
            Type[] types = assembly.GetTypes();
            object instance = null;
            foreach (Type item in types)
            {
                // Matches only interfaces, by full name; a class derived from a base class is not
                // found here. The first match in GetTypes order wins, so with several implementers
                // the pick is not chosen by the caller.
                if (item.GetInterface(typeToLoad.FullName) != null && !item.IsAbstract)
                {
                    // CreateInstance needs a public parameterless constructor; returns null when
                    // no type matched.
                    instance = assembly.CreateInstance(item.FullName);
                    break;
                }
            }
            return instance;
        }

		/// <summary>
		/// Loads dynamically the assembly and search the fullname type given in argument.
		/// It then instanciates at runtime an instance of the type which fullname was specified.
		/// </summary>
		public static object InstanciateByReflection(string assemblyPath, string fullNameTypeToLoad)
		{
			string assName = string.Empty;
            Assembly assembly = null;
			foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					assName = ass.Location;
				}
				catch (Exception)
				{   // Cas où l'assembly appelant l'instanciation est dynamique on a levée une exception pour autant il est déjà inclus dans le domaine
					assName = string.Empty;
				}
				if (assName == assemblyPath)
				{
					assembly = ass;
					break;
				}
			}

            // If the assembly is not in the current domain we load it
			if (assembly == null)
			{
				assembly = Assembly.LoadFrom(assemblyPath);
			}

            // We retrieve all the type of the assembly
            Type[] types = assembly.GetTypes();
            object instance = null;
            foreach (Type item in types)
            {
                // FullName of nested types uses '+', so the argument must use it too; a null or
                // unmatched name gives a null result.
                if (item.FullName.Equals(fullNameTypeToLoad) && !item.IsAbstract)
                {
                    instance = assembly.CreateInstance(item.FullName);
                    break;
                }
            }
            return instance;
        }

		/// <summary>
		/// Loads the assembly at the given path and returns it.
		/// </summary>
		/// <param name="assemblyPath">The url of the assembly to load</param>
		public static Assembly LoadAssembly(string assemblyPath)
		{
			// Un bug est apparu ici (apparemment en mode debug vs mode release) : 
			// par elieur on ne trouve pas l'assembly dans le current domaine 
			// et du coup plusieurs assembly identiques ont été chargées dans le domaine
			// du coup tous les objets ne sont pas les même au même endroit (celui de l'assm chargé en contexte)
			// et la dernière assm chargée avec le load context (qui contient tout les types instanciables)

			//On verifie jmq que l'assembly n'ai pas déjà etait chargée
			string assName = string.Empty;
			Assembly assembly = null;
			foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					assName = ass.Location;
				}
				catch (Exception)
				{    // Cas où l'assembly appelant l'instanciation est dynamique on a levée une exception pour autant il est déjà inclus dans le domaine
					assName = string.Empty;
				}
				if (assName == assemblyPath)
				{
					assembly = ass;
					break;
				}
			}

			// If the assembly is not in the current domain we load it
			if (assembly == null)
			{
				// LoadFrom loads into the load-from context, so dependencies are probed next to
				// this path.
				assembly = Assembly.LoadFrom(assemblyPath);
			}

			return assembly;
				
		}


		/// <summary>
		/// Gets the specific first type derived from the given Type loaded from an assembly.
		/// </summary>
		public static object InstanciateByReflectionFromAbstract(string assemblyPath, Type abstracFullNameType)
		{
			Assembly assembly = LoadAssembly(assemblyPath);

			// We get all the types of the assembly because we are interested by the first type implementing the typeToLoad given as argument
			Type[] types = assembly.GetTypes();
			object instance = null;
			foreach (Type item in types)
			{
				// IsAssignableFrom covers base classes and interfaces alike, and matches
				// typeToLoad itself when it is concrete.
				if (!item.IsAbstract && abstracFullNameType.IsAssignableFrom(item))
				{
					instance = assembly.CreateInstance(item.FullName);
					break;
				}
			}
			return instance;
		}

		/// <summary>
		/// Method that instanciates all types implementing one type (not  abstract type) in the specified assembly.
		/// </summary>
		/// <typeparam name="T">Class' T type.</typeparam>
		/// <param name="assemblyPath">Assembly for which every class' T child will be instanciated.</param>
		/// <returns>List of all T child instanciated.</returns>
		public static IEnumerable<T> InstanciateAllFromAbstract<T>(string assemblyPath)
		{
			Assembly assembly = LoadAssembly(assemblyPath);

			List<T> resultList = new List<T>();

			// We retrieve all the types of the assembly because we are interested by every type implementing T
			Type[] types = assembly.GetTypes();
			Type typeAsked = typeof(T);

			foreach (Type item in types)
			{
				if (!item.IsAbstract && typeAsked.IsAssignableFrom(item))
				{
					// A matching type without a public parameterless constructor makes
					// CreateInstance throw and aborts the whole list.
					T instance = (T) assembly.CreateInstance(item.FullName);
					resultList.Add(instance);
				}
			}
			return resultList;
		}
	}
}
