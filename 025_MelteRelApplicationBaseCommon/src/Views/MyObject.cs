namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// A conversion target offered for a device: the target DTM and the application type it is
    /// converted for (its id and its text in the user's language).
    /// </summary>
    public class MyObject
    {
        public MyObject(string targetDtmID, string applicationType, string applicationTypeID)
        {
            TargetDtmID = targetDtmID;
            ApplicationType = applicationType;
            ApplicationTypeID = applicationTypeID;
        }

        public string TargetDtmID { get; private set; }
        public string ApplicationType { get; private set; }
        public string ApplicationTypeID { get; private set; }

        public override string ToString()
        {
            return TargetDtmID + " - " + ApplicationType;
        }
    }
}
