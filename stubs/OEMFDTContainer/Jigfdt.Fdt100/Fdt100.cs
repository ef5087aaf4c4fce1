// Stands in for the FDT 1.2 interface library (Jigfdt.Fdt100): the DTM-side interfaces the program casts a DTM object to.
namespace Jigfdt.Fdt100
{
    /// <summary>The DTM object itself.</summary>
    public interface IFdtDTM { }

    /// <summary>Comparison of a DTM's data with another DTM instance.</summary>
    public interface IDtmDiagnosis
    {
        bool InitCompare(string dtmID);
        bool Compare();
        bool ReleaseCompare();
    }

    /// <summary>Marks a DTM that can export its data for loader and terminal files.</summary>
    public interface IDtmImportExport { }

    /// <summary>Documentation XML of a DTM function, for printing.</summary>
    public interface IDtmDocumentation
    {
        string GetDocumentation(string functionID);
    }

    /// <summary>The frame as a DTM sees it.</summary>
    public interface IFdtContainer { }
}
