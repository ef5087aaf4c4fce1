/*
 * Tab page that shows the license agreement, loaded as an RTF file into a read-only rich text box,
 * in the language picked in the combo box. On construction it asks its presenter for the languages
 * recorded in the registry for the given program name and determinant and keeps them in LangList.
 * It does not put them into the combo box, so cbLanguage, which is public, must be given items
 * whose SelectedValue is a language code string before LoadEulaContent can load anything.
 * Committing a new selection reloads the file and scrolls the box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace MelteRel.Application.Views
{
	public partial class LicenseAgreementTabPage : TabPage
    {
        /// <summary>
        /// The program name and determinant together pick the registry key that the language list
        /// is read from.
        /// </summary>
        private readonly string _programName;
        private readonly string _determinant;
        /// <summary>
        /// Starts empty, so it is never null even when no languages are found.
        /// </summary>
        public List<KeyValuePair<string, string>> LangList = new List<KeyValuePair<string, string>>();
        public LicenseAgreementTabPagePresenter LicenseAgreementTabPagePresenter;
        /// <summary>
        /// Holds the value of the last ActiveLanguage read.
        /// </summary>
        public string ActiveLang = string.Empty;
        
		public LicenseAgreementTabPage(string programName, string determinant)
		{
		    _programName = programName;
		    _determinant = determinant;
		    InitializeComponent();
		    //  Create presenter
		    LicenseAgreementTabPagePresenter = new LicenseAgreementTabPagePresenter();
		    // Must run after the presenter is created, since it calls the presenter.
		    InitializeLanguageDropdown();
        }

		private void InitializeLanguageDropdown()
		{
		    // A null result leaves LangList as the empty list it started as.
		    var supportedLanguages = LicenseAgreementTabPagePresenter?.GetToolSupportedLanguages(_programName, _determinant);

		    if (supportedLanguages == null)
		    {
		        return;
		    }
		    
            // Copies the pairs of registry culture code and title-cased native name into a list
            // that later presenter calls do not change.
            LangList = supportedLanguages.ToList();
        }

        internal string ActiveLanguage
		{
			get
			{
                // Each read upper-cases the current UI culture name and stores it in ActiveLang;
                // "de-DE" becomes "DE-DE".
                ActiveLang = Thread.CurrentThread.CurrentUICulture.Name.ToUpper();

				return ActiveLang;
			}
		}


        private void cbLanguage_SelectionChangeCommitted(object sender, EventArgs e)
        {
            LoadEulaContent();
            // Scrolls the box to the caret once the new file is loaded.
            rtbLicenseAgreement.ScrollToCaret();
        }

        public void LoadEulaContent()
        {
            // Failures such as a missing file or unreadable RTF are caught and written to trace,
            // so they never reach the UI event.
            try
            {
                // Matching is exact and case-sensitive: "PT-BR" loads EULA.PT.rtf, while "pt-BR"
                // falls through to the default branch.
                string lang = cbLanguage.SelectedValue as string;

                if (lang != null)
                {
                    switch (lang)
                    {
                        case "EN":
                            // With a single argument, Path.Combine returns the directory
                            // unchanged, so string concatenation does the joining; an assembly in
                            // <dir> gives <dir>\EULA\EULA.EN.rtf.
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.EN.rtf");
                            break;
                        case "DE":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.DE.rtf");
                            break;
                        case "ES":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.ES.rtf");
                            break;
                        case "FR":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.FR.rtf");
                            break;
                        case "IT":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.IT.rtf");
                            break;
                        // Two-part codes map to two-letter file names: "PT-BR" loads EULA.PT.rtf
                        // and "ZH-CHS" loads EULA.ZH.rtf.
                        case "PT-BR":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.PT.rtf");
                            break;
                        case "RU":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.RU.rtf");
                            break;
                        case "TR":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.TR.rtf");
                            break;
                        case "ZH-CHS":
                            rtbLicenseAgreement.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\EULA\\EULA.ZH.rtf");
                            break;
                        default:
                            // An unknown code is only traced; nothing is loaded into the box.
                            Trace.WriteLine("Could not find language code for loading the EULA information in rich text box");
                            break;
                    }
                }
                else
                {
                    // No selection, or a selected value that is not a string, gets the same trace
                    // message.
                    Trace.WriteLine("Could not find language code for loading the EULA information in rich text box");
                }
                      
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SoMove Exception ::: LoadEulaContent function ::: " + ex.Message + "::::" + ex.StackTrace);
                
            }
        }
    }
}
