/*
 * Reports a property change with the changed property and its previous string value.
 */
using System;

namespace MelteRel.ApplicationBase.Interface.PropertyManagement
{
    public class PropertyEventArgs : EventArgs
    {
        private IProperty property;
        /// <summary>
        /// Readonly, so the old value is fixed at construction. Property itself stays replaceable.
        /// </summary>
        private readonly string oldValue = string.Empty;
        public PropertyEventArgs(IProperty property, string oldValue)
        {
            this.oldValue = oldValue;
            this.property = property;
        }

        public IProperty Property
        {
            get
            {
                return property;
            }
            set
            {
                property = value;
            }
        }

        public string OldValue
        {
            get
            {
                return oldValue;
            }
        }
    }
}
