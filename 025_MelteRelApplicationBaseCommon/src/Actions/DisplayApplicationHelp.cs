using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class to Display Application Help
    /// </summary>
    /// 
    [ActionProvider("SoMove:\\Common\\DisplayApplicationHelpAction")]
    public class DisplayApplicationHelp : ActionBase
    {
        #region Members

        /// <summary>
        /// Member variable to hold the Help Service.
        /// </summary>
        IHelpService helpService = null;

        #endregion Members

        #region Properties
        /// <summary>
        /// Sets Help Service required by the command
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IHelpService))]
        public IHelpService HelpService
        {
            // The property is write-only; injection by ServiceDependency is the only way the field
            // gets set.
            set { helpService = value; }
        }



        #endregion Properties

        #region Action Method
        /// <summary>
        /// This function displays the Application Help.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            //Call the Display Help Method of My Service
            helpService.DisplayHelp(HelpNavigator.Topic, "FDT_-_SoMove_Online_Help_D-SE-0019015.htm");
            // Always reports success, because DisplayHelp's outcome is not checked.
            return true;
        }
        #endregion Action Method


    }
}
