/*
 * Keeps a named string value and a context, exposed only through explicit IProperty members, and
 * raises PropertyChanged with the old value whenever Value changes.
 */
using System;
using MelteRel.ApplicationBase.Interface.PropertyManagement;

namespace MelteRel.ApplicationBase.Common.DataObjects
{
    public class Property : IProperty
    {
        #region Attributes

        string name;
        string value;
        IContext context;

        event EventHandler<PropertyEventArgs> propertyChanged;
        event EventHandler<PropertyEventArgs> IProperty.PropertyChanged
        {
            add
            {
                propertyChanged += value;
            }
            remove
            {
                propertyChanged -= value;
            }
        }

        #endregion

        #region Constructors

        public Property(string key, string value)
        {
            name = key;
            this.value = value;
        }
        #endregion

        #region IProperty Members
        
        /// <summary>
        /// Renaming raises no event.
        /// </summary>
        string IProperty.Name
        {
            get { return name; }
            set { name = value; }
        }

        string IProperty.Value
        {
            get { return value; }
            set
            {
                // String inequality compares content, so setting "a" to "b" fires once with old
                // value "a", and setting "b" again fires nothing.
                if (this.value != value)
                {
                    string oldValue = this.value;
                    this.value = value;
                    // Raised after the field is updated, so handlers reading Value see the new
                    // text while the event arguments carry the old one.
                    if (propertyChanged != null)
                        propertyChanged(this, new PropertyEventArgs(this, oldValue));
                }
            }
        }

        IContext IProperty.Context
        {
            get { return context; }
            set { context = value; }
        }

        #endregion
    }
}
