using System;
using System.Collections.Generic;
using MelteRel.ApplicationBase.Interface.Properties;

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Maps a view name to a view type. Names are matched by the dictionary's default string
    /// comparison, which is case-sensitive.
    /// </summary>
    public class ViewProviderBase :IViewProvider
    {
        private readonly Dictionary<string, Type> views = new Dictionary<string, Type>();


        #region IViewProvider Members
              

        /// <summary>
        /// The GetType is used to search for a named type in the view List.
        /// </summary>
        /// <param name="viewName">The registered name from the type needed</param>
        /// <returns>A type or an null pointer when it is not found</returns>
        public Type GetView(string viewName)
        {
            // A null or empty name is rejected, but an unknown name returns null, so callers must
            // check for null.
            if (String.IsNullOrEmpty(viewName))
                throw new Exception(Resources.Exception_ViewisNull);


            if (views.ContainsKey(viewName))
                return views[viewName];

            return null;
        }

     

        /// <summary>
        /// Does the view array contains a view with the designated name?
        /// </summary>
        /// <param name="viewName">the name to look for</param>
        /// <returns>true or false</returns>
        public bool Exists(string viewName)
        {
            
            // There is no empty-name guard here; a null name makes the dictionary throw
            // ArgumentNullException.
            return views.ContainsKey(viewName);
        }

        /// <summary>
        /// Registers a view.
        /// Only the type is stored to be able to cereate an instance of the view at any time.
        /// </summary>
        /// <typeparam name="T">the type to register</typeparam>
        /// <param name="viewName">the name</param>
        public void RegisterView<T>(string viewName)
        {
            // A name can be registered only once and there is no unregister, so the first type
            // registered under a name stays for the life of this provider.
            if (String.IsNullOrEmpty(viewName))
                throw new Exception(Resources.Exception_ViewisNull);

            
            if (Exists(viewName))
                throw new Exception(Resources.Exception_ViewRegisteredAllready);


            // Only the type is kept, so each caller can create a fresh instance.
            views.Add(viewName, typeof(T));
        }


        #endregion
    }
}
