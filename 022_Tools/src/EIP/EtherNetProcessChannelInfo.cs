using System.Collections.Generic;

namespace Tools.EIP
{
    /// <summary>
    /// Worked example of building a connection with both directions, their parameters and member
    /// layouts.
    /// </summary>
    public class Me
    {
        public void Sample()
        {

            var eipChannelInfo = new EtherNetProcessChannelInfo();
            // whatever definition you would need to create TriggerAndTransport, it shouldnt be created more than once 
            var tat = new TriggerAndTransport();
            // ClassType is combined with '|', so it is used as a flags value.
            tat.ClassType = ClassType.Class1 | ClassType.Class2;
            tat.Server = true;
            tat.TransportTypeExclusiveOwner = true;
            tat.TriggerApplication = false;
            tat.TriggerChangeOfState = false;

            var originator2TargetParameter = new Parameters();
            // Arguments in order: name, id, tag, protected flag, data type, size, signal type,
            // service code, ePath.
            originator2TargetParameter.ChannelInfo = new ChannelInfo("Connection1_OUTPUT_CHANNEL", "OUT", "Connection1_OUTPUT_CHANNEL_TAG", false, "structured", 16, "output", 14, "34040000000000000000200424032C662C65");
            // Size is set apart from the channel's AssemblySize and not checked against it.
            originator2TargetParameter.Size = 2;
            originator2TargetParameter.connectionTypeMulticast = false;
            originator2TargetParameter.connectionTypeNULL = false;
            originator2TargetParameter.connectionTypePoint2Point = false;
            originator2TargetParameter.fixedSizeSupported = true;
            originator2TargetParameter.priorityHigh = true;
            originator2TargetParameter.priorityLow = false;
            originator2TargetParameter.priorityScheduled = false;
            originator2TargetParameter.realTimeTransferFormat = 0;
            originator2TargetParameter.rpi = 3000;
            originator2TargetParameter.variableSizeSupported = false;

            var target2OriginatorParameter = new Parameters();
            target2OriginatorParameter.ChannelInfo = new ChannelInfo("Connection1_INPUT_CHANNEL", "IN", "Connection1_INPUT_CHANNEL_ID", false, "structured", 22, "input", 14, "34040000000000000000200424032C662C65");
            target2OriginatorParameter.Size = 40;
            target2OriginatorParameter.connectionTypeMulticast = false;
            target2OriginatorParameter.connectionTypeNULL = false;
            target2OriginatorParameter.connectionTypePoint2Point = false;
            target2OriginatorParameter.fixedSizeSupported = true;
            target2OriginatorParameter.priorityHigh = true;
            target2OriginatorParameter.priorityLow = false;
            target2OriginatorParameter.priorityScheduled = false;
            target2OriginatorParameter.realTimeTransferFormat = 0;
            target2OriginatorParameter.rpi = 3000;
            target2OriginatorParameter.variableSizeSupported = false;


            var connection = new CIPConnection(tat);
            connection.ConnectionNameString = "SampleConnection";
            connection.NodeId = "NERA_EIP";
            connection.ePath = "34040000000000000000200424642C662C65800000";



            // Adds by reference, so parameters assigned afterwards still show on the stored
            // connection.
            eipChannelInfo.AddCurrentConnection(connection);

            connection.Originator2TargetParameters = originator2TargetParameter;

            connection.Target2OriginatorParameters = target2OriginatorParameter;


            // Arguments: id, tag, data type, bit length, position, size; positions 0, 16 and 32
            // put each member right after the previous one (0+16=16, 16+16=32).
            var assemblyMemberDefinition1 = new AssemblyMemberDefinition("P_Channel0", "P_Channel0", "int", 16, 0, 16);
            var assemblyMemberDefinition2 = new AssemblyMemberDefinition("P_Channel1", "P_Channel2", "int", 16, 16, 16);
            var assemblyMemberDefinition3 = new AssemblyMemberDefinition("P_Channel2", "P_Channel3", "float", 32, 32, 32);

            var assemblyMemberDefinitionOrignator2Target1 = new AssemblyMemberDefinition("P_Channel0_out", "P_Channel0_out", "int", 16, 0, 16);
            var assemblyMemberDefinitionOrignator2Target2 = new AssemblyMemberDefinition("P_Channel1_out", "P_Channel2_out", "int", 16, 16, 16);
            var assemblyMemberDefinitionOrignator2Target3 = new AssemblyMemberDefinition("P_Channel2_out", "P_Channel3_out", "float", 32, 32, 32);


            originator2TargetParameter.AddAssemblyMember(assemblyMemberDefinitionOrignator2Target1);
            originator2TargetParameter.AddAssemblyMember(assemblyMemberDefinitionOrignator2Target2);
            originator2TargetParameter.AddAssemblyMember(assemblyMemberDefinitionOrignator2Target3);

            target2OriginatorParameter.AddAssemblyMember(assemblyMemberDefinition1);
            target2OriginatorParameter.AddAssemblyMember(assemblyMemberDefinition2);
            target2OriginatorParameter.AddAssemblyMember(assemblyMemberDefinition3);

            // The same instances go into the parameter set and the channel list; both hold
            // references, so nothing is copied.
            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinition1);
            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinition2);
            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinition3);

            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinitionOrignator2Target1);
            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinitionOrignator2Target2);
            eipChannelInfo.AddAssemblyMemberDefinition(assemblyMemberDefinitionOrignator2Target3);
        }

    }
    // Contains all information related to communication channel
    public class EtherNetProcessChannelInfo
    {
        /// <summary>
        /// Lists are exposed as IList, so callers can add to them directly and skip the null checks
        /// of the Add methods.
        /// </summary>
        private readonly List<CIPConnection> possibleConnections = new List<CIPConnection>();
        private readonly List<CIPConnection> currentConnections = new List<CIPConnection>();

        private readonly List<AssemblyMemberDefinition> assemblyMemberDefinitions = new List<AssemblyMemberDefinition>();

        public IList<CIPConnection> PossibleConnections
        {
            get
            {
                return this.possibleConnections;
            }
        }

        public IList<CIPConnection> CurrentConnections
        {
            get
            {
                return this.currentConnections;
            }
        }

        /// <summary>
        /// Gets AssemblyMemberDefinitions.
        /// </summary>
        public IList<AssemblyMemberDefinition> AssemblyMemberDefinitions
        {
            get
            {
                return this.assemblyMemberDefinitions;
            }
        }

        /// <summary>
        /// Add a possible connection to this channel. 
        /// </summary>
        /// <param name="cipConnection">The <see cref="CIPConnection"/> to add.</param>
        public void AddPossibleConnection(CIPConnection cipConnection)
        {
            if (cipConnection != null)
            {
                this.possibleConnections.Add(cipConnection);
            }
        }

        public void AddCurrentConnection(CIPConnection cipConnection)
        {
            if (cipConnection != null)
            {
                this.currentConnections.Add(cipConnection);
            }
        }

        /// <summary>
        /// Add assemnbly member definition defining the structure of the connection.
        /// </summary>
        /// <param name="assemblyMemberDefinition">The <see cref="AssemblyMemberDefinition"/> to add.</param>
        public void AddAssemblyMemberDefinition(AssemblyMemberDefinition assemblyMemberDefinition)
        {
            if (assemblyMemberDefinition != null)
            {
                this.assemblyMemberDefinitions.Add(assemblyMemberDefinition);
            }
        }
    }

    /// <summary>
    /// Trigger and transport settings are fixed at construction; parameters for each direction can
    /// be replaced later.
    /// </summary>
    public class CIPConnection
    {
        /// <summary>
        /// The associated trigger and transport information.
        /// </summary>
        private readonly TriggerAndTransport triggerAndTransport;

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CIPConnection"/> class.
        /// </summary>
        /// <param name="triggerAndTransport">The associated trigger and transport information.</param>
        public CIPConnection(TriggerAndTransport triggerAndTransport)
        {
            // Null is stored without a check.
            this.triggerAndTransport = triggerAndTransport;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets ConnectionNameString.
        /// </summary>
        public string ConnectionNameString { get; set; }

        /// <summary>
        /// Gets or sets HelpString.
        /// </summary>
        public string HelpString { get; set; }

        public string ePath { get; set; }
        /// <summary>
        /// Gets or sets NodeRef.
        /// </summary>
        public string NodeId { get; set; }

        /// <summary>
        /// Gets TriggerAndTransport.
        /// </summary>
        public TriggerAndTransport TriggerAndTransport
        {
            get
            {
                return this.triggerAndTransport;
            }
        }

        /// <summary>
        /// Gets or sets EIPProcessConnectionParameters.
        /// </summary>
        public Parameters Originator2TargetParameters { get; set; }

        /// <summary>
        /// Gets or sets EIPProcessConnectionParameters.
        /// </summary>
        public Parameters Target2OriginatorParameters { get; set; }
        #endregion

    }


    public class TriggerAndTransport
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets ClassType.
        /// </summary>
        public ClassType ClassType { get; set; }

        /// <summary>
        /// Gets or sets TriggerCyclic.
        /// </summary>
        public bool TriggerCyclic { get; set; }

        /// <summary>
        /// Gets or sets TriggerChangeOfState.
        /// </summary>
        public bool TriggerChangeOfState { get; set; }

        /// <summary>
        /// Gets or sets TriggerApplication.
        /// </summary>
        public bool TriggerApplication { get; set; }

        /// <summary>
        /// Gets or sets Server.
        /// </summary>
        public bool Server { get; set; }

        /// <summary>
        /// Gets or sets TransportTypeExclusiveOwner.
        /// </summary>
        public bool TransportTypeExclusiveOwner { get; set; }
        #endregion

    }

    /// <summary>
    /// This class is used to define parameters for a given connection.
    /// </summary>
    public class Parameters
    {
        private readonly List<AssemblyMemberDefinition> assemblyMembers = new List<AssemblyMemberDefinition>();

        #region Public Properties

        public int rpi { get; set; }

        public bool fixedSizeSupported { get; set; }

        public bool variableSizeSupported { get; set; }

        public int realTimeTransferFormat { get; set; }

        public bool connectionTypeNULL { get; set; }

        public bool connectionTypeMulticast { get; set; }

        public bool connectionTypePoint2Point { get; set; }

        public bool priorityLow { get; set; }

        public bool priorityHigh { get; set; }

        public bool priorityScheduled { get; set; }

        /// <summary>
        /// Gets or sets Size.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets ChannelInfo.
        /// </summary>
        public ChannelInfo ChannelInfo { get; set; }

        /// <summary>
        /// Adds a AssemblyMember to the connection.
        /// </summary>
        /// <param name="assemblyMember">
        /// The <see cref="AssemblyMemberDefinition"/> to add.
        /// </param>
        public void AddAssemblyMember(AssemblyMemberDefinition assemblyMember)
        {
            if (assemblyMember != null)
            {
                this.assemblyMembers.Add(assemblyMember);
            }
        }

        /// <summary>
        /// Gets container of assembly members.
        /// </summary>
        public IList<AssemblyMemberDefinition> AssemblyMembers
        {
            get
            {
                return this.assemblyMembers;
            }
        }
        #endregion

    }

    // Class defining associated channel information
    public class ChannelInfo
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelInfo"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="tag">
        /// The tag.
        /// </param>
        /// <param name="protectedByChannelAssignment">
        /// The protected By Channel Assignment.
        /// </param>
        /// <param name="dataType">
        /// The dataType.
        /// </param>
        /// <param name="size">
        /// The size.
        /// </param>
        /// <param name="signalType">
        /// The signalType.
        /// </param>
        /// <param name="serviceCode">
        /// The serviceCode.
        /// </param>
        public ChannelInfo(string name, string id, string tag, bool protectedByChannelAssignment, string dataType, int size, string signalType, int serviceCode, string ePath)
        {
            this.Name = name;
            this.ID = id;
            this.Tag = tag;
            this.ProtectedByChannelAssignment = protectedByChannelAssignment;
            this.DataType = dataType;
            this.AssemblySize = size;
            this.SignalType = signalType;
            this.ServiceCode = serviceCode;
            this.EPath = ePath;

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets ID.
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// Gets Tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Gets ProtectedByChannelAssignment.
        /// </summary>
        public bool ProtectedByChannelAssignment { get; private set; }

        /// <summary>
        /// Gets DataType.
        /// </summary>
        public string DataType { get; private set; }

        /// <summary>
        /// Gets Size.
        /// </summary>
        public int AssemblySize { get; private set; }

        /// <summary>
        /// Gets SignalType.
        /// </summary>
        public string SignalType { get; private set; }

        /// <summary>
        /// Gets ServiceCode.
        /// </summary>
        public int ServiceCode { get; private set; }


        /// <summary>
        /// Gets EPath.
        /// 
        /// This is the parameter to be used in the SCExplicit message creation
        /// </summary>
        public string EPath { get; private set; }

        #endregion

    }

    /// <summary>
    /// Holds one member's layout; values are set only through the constructor and are not checked
    /// for overlap or range.
    /// </summary>
    public class AssemblyMemberDefinition
    {
        #region Constructors and Destructors

        public AssemblyMemberDefinition(string id, string tag, string dataType, int bitLength, int memberPosistion, int memberSize)
        {
            this.Id = id;
            this.Tag = tag;
            this.DataType = dataType;
            this.BitLength = bitLength;
            this.MemberPosistion = memberPosistion;
            this.MemberSize = memberSize;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets Tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Gets DataType.
        /// </summary>
        public string DataType { get; private set; }

        /// <summary>
        /// Gets BitLength.
        /// </summary>
        public int BitLength { get; private set; }

        /// <summary>
        /// Gets MemberPosistion.
        /// </summary>
        public int MemberPosistion { get; private set; }

        /// <summary>
        /// Gets MemberSize.
        /// </summary>
        public int MemberSize { get; private set; }
        #endregion

    }
}
