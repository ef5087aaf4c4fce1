namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    using OEMFDTContainer.Runtime;

    /// <summary>
    /// Defines behavior that is expected of a project node in the main navigation 
    /// pane of the main container.
    /// <see cref="IDeviceBase"/>
    /// </summary>
    public interface IProjectNode
    {
        /// <summary>
        /// Stores the parents for this node.
        /// </summary>
        IProjectNode[] Parents
        {
            // Parents come as an array, so a node may have more than one parent.
            get;
        }

        /// <summary>
        /// Stores the children for this node.
        /// </summary>
        IProjectNode[] Children
        {
            // Nodes directly below this node.
            get;
        }

        /// <summary>
        /// <see cref="ITopologyNode"/>
        /// </summary>
        ITopologyNode TopologyNode
        {
            // Topology node of the frame that stands behind this node.
            get;
        }

        /// <summary>
        /// <see cref="IDTMListItem"/>
        /// </summary>
        IDTMListItem ListItem
        {
            // DTM list item that this node represents.
            get;
        }
    }
}
