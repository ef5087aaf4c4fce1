/*
 * Adapts a DTM list item into a connection point by passing it to the ConnectionPoint base;
 * Machine creates one for each communication DTM whose ProgID resolves to a type.
 */
namespace MelteRel.ApplicationBase.Module.ProjectManagement
{
    using Microsoft.Practices.CompositeUI;

    using MelteRel.ApplicationBase.Interface.PropertyManagement;
    using MelteRel.ApplicationBase.Interface.ProjectManagement;
    using MelteRel.ApplicationBase.Interface.Services;

    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Summary description for GenericConnectionPoint.
    /// </summary>
    public class GenericConnectionPoint:ConnectionPoint
    {
        public GenericConnectionPoint(IDTMListItem dtmListItem) : base(dtmListItem)
        {
        }
    }
}
