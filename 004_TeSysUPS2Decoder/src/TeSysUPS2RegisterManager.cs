/*
 * Holds the register list read from a file and the five topology strings derived from it, and
 * turns both into XML fragments. Derived managers supply the length check and the register reading
 * for each file layout. Their Read* overrides may fall back on values near the end of the file.
 * Callers must run IsValidFile, ReadRegisterlist and ReadTopology in that order before asking for
 * XML, since each step uses state the previous one set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TeSysUPS2Decoder
{
   abstract class TeSysUPS2RegisterManager
   {
       protected List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList = new List<TeSysUPS2RegisterInfo>();

       /// <summary>
       /// These fields are set only by the Read* steps of ReadTopology. They stay null until then,
       /// and a null field gives an empty XML element.
       /// </summary>
       protected string baseReference;
       protected string controlUnitReference;
       protected string controlUnitVersion;
       protected string modelReference;
       protected string modelVersion;

       /// <summary>
       /// Validate the ps2 file
       /// </summary>
       /// <param name="data">Memory mapped ps2 file</param>
       /// <returns>true, if the expected size of file matches the original file size, otherwise false</returns>
       public abstract bool IsValidFile(byte[] data);

       public abstract void ReadRegisterlist(byte[] data);

       /// <summary>
       /// Each step stores its result in a field and the returned string is discarded. The XML
       /// therefore shows the field value, which some steps leave in mixed case (for example
       /// 'empty' or 'Protector').
       /// </summary>
       public virtual void ReadTopology()
       {
          ReadBaseReference();
          ReadControlUnitReference();
          ReadControlUnitVersion();
          ReadModelReference();
          ReadModelVersion();
       }

       /// <summary>
       /// Base, control unit reference, control unit version and model reference must all appear in
       /// their lists; the model version is not checked. Contains is case-sensitive, so 'Protector'
       /// or 'LULC032' do not match.
       /// </summary>
       public virtual bool IsSupportedTopology()
       {
          if (GetSupportedBaseReferenceList().Contains(this.baseReference)
             && GetSupportedControlUnitReferenceList().Contains(this.controlUnitReference)
             && GetSupportedControlUnitVersionList().Contains(this.controlUnitVersion)
             && GetSupportedModelReferenceList().Contains(this.modelReference))
          {
             return true;
          }
          else
          {
             return false;
          }
       }

       /// <summary>
       /// Emits the five fields in a fixed element order, with each value inserted exactly as
       /// stored.
       /// </summary>
       public string GetTopologyXMLNode()
       {
          StringBuilder topology = new StringBuilder();
          topology.Append("<Topology>");
          topology.Append("<Base>");
          topology.Append(this.baseReference);
          topology.Append("</Base>");
          topology.Append("<ControlUnitReference>");
          topology.Append(this.controlUnitReference);
          topology.Append("</ControlUnitReference>");
          topology.Append("<ControlUnitVersion>");
          topology.Append(this.controlUnitVersion);
          topology.Append("</ControlUnitVersion>");
          topology.Append("<ModelReference>");
          topology.Append(this.modelReference);
          topology.Append("</ModelReference>");
          topology.Append("<ModelVersion>");
          topology.Append(this.modelVersion);
          topology.Append("</ModelVersion>");
          topology.Append("</Topology>");
          return topology.ToString();
       }

       /// <summary>
       /// Writes one Register element per list entry, in list order, with address and value as
       /// invariant-culture decimals. Values that were reinterpreted as negative appear with a
       /// minus sign.
       /// </summary>
       public string GetRegisterlistXMLNode()
       {
          StringBuilder registerlist = new StringBuilder();
          registerlist.Append("<Registerlist>");
          foreach (TeSysUPS2RegisterInfo ps2RegInfo in this.teSysUPS2RegisterInfoList)
          {
             registerlist.Append("<Register>");
             registerlist.Append("<Address>");
             registerlist.Append(ps2RegInfo.Address.ToString(CultureInfo.InvariantCulture));
             registerlist.Append("</Address>");
             registerlist.Append("<LocalValue>");
             registerlist.Append(ps2RegInfo.Value.ToString(CultureInfo.InvariantCulture));
             registerlist.Append("</LocalValue>");
             registerlist.Append("</Register>");
          }
          registerlist.Append("</Registerlist>");
          return registerlist.ToString();
       }

       protected virtual string ReadBaseReference()
       {
          return this.baseReference = TeSysUPS2TopologyCalculator.GetBaseReference(teSysUPS2RegisterInfoList).ToUpper(CultureInfo.InvariantCulture);
       }

       protected virtual string ReadControlUnitReference()
       {
          this.controlUnitReference = TeSysUPS2TopologyCalculator.GetControlUnitReference(teSysUPS2RegisterInfoList);
          // Lowercase x becomes X so that names such as LUCMX6BL can match the supported list.
          // Only the returned copy is uppercased, not the field.
          this.controlUnitReference = this.controlUnitReference.Replace("x", "X");
          return this.controlUnitReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected virtual string ReadControlUnitVersion()
       {
          return this.controlUnitVersion = TeSysUPS2TopologyCalculator.GetControlUnitVersion(teSysUPS2RegisterInfoList).ToUpper(CultureInfo.InvariantCulture);
       }

       protected virtual string ReadModelReference()
       {
          return this.modelReference = TeSysUPS2TopologyCalculator.GetModelReference(teSysUPS2RegisterInfoList);
       }

       protected virtual string ReadModelVersion()
       {
          return this.modelVersion = TeSysUPS2TopologyCalculator.GetModelVersion(teSysUPS2RegisterInfoList).ToUpper(CultureInfo.InvariantCulture);
       }

       /// <summary>
       /// These lists are rebuilt on every call and are only used for Contains checks.
       /// </summary>
       protected static List<string> GetSupportedBaseReferenceList()
       {
          List<string> baseReferenceList = new List<string>();
          baseReferenceList.Add("LUB12");
          baseReferenceList.Add("LUB32");
          return baseReferenceList;
       }

       protected static List<string> GetSupportedControlUnitReferenceList()
       {
          List<string> controlUnitReferenceList = new List<string>();
          controlUnitReferenceList.Add("LUCMX6BL");
          controlUnitReferenceList.Add("LUCM1XBL");
          controlUnitReferenceList.Add("LUCM05BL");
          controlUnitReferenceList.Add("LUCM12BL");
          controlUnitReferenceList.Add("LUCM18BL");
          controlUnitReferenceList.Add("LUCM32BL");
          return controlUnitReferenceList;
       }

       protected static List<string> GetSupportedControlUnitVersionList()
       {
          List<string> controlUnitVersionList = new List<string>();
          controlUnitVersionList.Add("V3.3");
          controlUnitVersionList.Add("V3.2");
          return controlUnitVersionList;
       }

       /// <summary>
       /// Names must match the calculator output and the TeSysUPS2ModuleType names exactly,
       /// including the lowercase 'empty'.
       /// </summary>
       protected static List<string> GetSupportedModelReferenceList()
       {
          List<string> moduleTypeList = new List<string>();
          moduleTypeList.Add("empty");
          moduleTypeList.Add("LULC031");
          moduleTypeList.Add("LULC033");
          moduleTypeList.Add("LULC08");
          moduleTypeList.Add("LULC09");
          moduleTypeList.Add("LULC07");
          moduleTypeList.Add("LULC15");
          return moduleTypeList;
       }
    }
}
