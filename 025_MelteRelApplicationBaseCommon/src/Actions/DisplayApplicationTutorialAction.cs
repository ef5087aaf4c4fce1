using System;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using Microsoft.Practices.CompositeUI;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Action Class to Display Application Tutorial
    /// </summary>
    /// 
    [ActionProvider("SoMove:\\Common\\DisplayTutorialsAction")]
    public class DisplayApplicationTutorialAction : ActionBase
    {
        #region Members

        /// <summary>
        /// Member variable to hold the Help Service.
        /// </summary>
        IHelpService helpService;

        #endregion Members

        #region Properties
        /// <summary>
        /// Sets Help Service required by the command
        /// </summary>
        /// 
        [ServiceDependency(Required = true, Type = typeof(IHelpService))]
        public IHelpService HelpService
        {
            // Write-only setter; helpService stays null unless the dependency is injected, and
            // Execute would then throw.
            set { helpService = value; }
        }

        #endregion Properties

        #region Action Method
        /// <summary>
        /// This function displays the Application Tutorial.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public override bool Execute(object args)
        {
            // The topic passed is the literal "Test" and not a tutorial name.
            helpService.DisplayHelp("Test");
            return true;
        }
        #endregion Action Method
    }
}
