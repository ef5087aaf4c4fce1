using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.Infrastructure.Interface.Services;

namespace MelteRel.Application.Services
{
    /// <summary>
    /// License Manager
    /// </summary>
    [Service(typeof(ILicenseManager))]
    public partial class LicenseManager : ILicenseManager
    {
        #region ### IMP Variables ###
        /// <summary>
        /// License result variable
        /// </summary>
        public LicenseResult LicenseResult { get; set; }

        /// <summary>
        /// Error result variable
        /// </summary>
        public ErrorResult ErrorResult { get; set; }

        /// <summary>
        /// Error Code to find clock wind Back issue
        /// </summary>
        private const string ClockWindBackErrorCode = "0x80000214";
        #endregion ### IMP Variables ###

        #region ### Variables ###
        /// <summary>
        /// Work item object
        /// </summary>
        private WorkItem workItem;

        /// <summary>
        /// Error List
        /// </summary>
        List<string> errors = new List<string>();

        /// <summary>
        /// Out put List
        /// </summary>
        List<string> output = new List<string>();

        /// <summary>
        /// Message box service
        /// </summary>
        private IMessageBoxService messageService;
        #endregion ### Variables ###

        #region ### Constructor ###
        /// <summary>
        /// Initializes a new instance of the LicenseManager class.
        /// </summary>
        /// <param name="workItem">Work item</param>
        [InjectionConstructor]
        public LicenseManager([ServiceDependency] WorkItem workItem)
        {
            this.workItem = workItem;
        }
        #endregion ### Constructor ###

        #region ### Service Dependency Properties ###
        /// <summary>
        /// Gets or sets the Message Box service being used by the application
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService
        {
            get
            {
                return this.messageService;
            }

            set
            {
                this.messageService = value;
            }
        }
        #endregion ### Service Dependency Properties ###

        #region ### Interface Methods ###
        /// <summary>
        /// To register product.
        /// </summary>
        /// <returns>A boolean value indicates whether  registration success or not</returns>
        public bool RegisterProduct()
        {
            // SendCommand blocks the UI thread until the licensing process exits. The wait cursor
            // covers that time.
            Cursor.Current = Cursors.WaitCursor;
            // Arguments are the command and the UI culture LCID, e.g. "ActivateStartup 1033".
            bool success = SendCommand("ActivateStartup", Thread.CurrentThread.CurrentUICulture.TextInfo.LCID);
            Cursor.Current = Cursors.Default;

            // Any stderr line takes precedence: it is shown as one ErrorResult, and stdout is not
            // parsed. The exit-code result is still returned.
            if (errors.Count > 0)
            {
                // stderr must hold exactly one serialized ErrorResult. Anything else makes
                // XmlSerializer throw InvalidOperationException.
                this.ErrorResult = Deserialize<ErrorResult>(errors);
                MessageService.Show(this.ErrorResult.Message, this.ErrorResult.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                errors.Clear();
                return success;
            }

            if (output.Count > 0)
            {
                this.LicenseResult = Deserialize<LicenseResult>(output);
                output.Clear();
            }

            return success;
        }

        /// <summary>
        /// Check for a valid license. If not valid then prompt to demo or buy.
        /// </summary>
        /// <returns>A boolean value indicates active license is available or not</returns>
        public bool ValidateLicense()
        {
            Cursor.Current = Cursors.WaitCursor;
            bool success = SendCommand("CheckoutStartup", Thread.CurrentThread.CurrentUICulture.TextInfo.LCID);
            Cursor.Current = Cursors.Default;

            // If checkout fails display the error to user.
            // In case of trial license the failure happens. In that case wait to check if we have trial license. If yes don't show the error.
            if (errors.Count > 0 && !success)
            {
                string tmpErrors = string.Empty;

                // The raw text is logged before deserializing, so it is kept even if parsing
                // fails.
                tmpErrors = string.Join("::::", errors.ToArray());

                Trace.WriteLine("SoMove :::: License Checkout failed because of trusted storage may be corrupted or trial license activation failed. Reason before deserialization ::::" + tmpErrors);
                // stderr here is a serialized list of ErrorResult, not a single one as in
                // RegisterProduct.
                List<ErrorResult> tmpErrResult = DeserializeErrorResult<ErrorResult>(errors);
                Trace.WriteLine("SoMove :::: License Checkout failed because of trusted storage may be corrupted. Reason ::::" + tmpErrResult[0].Message + ":::: Error message caption :::: " + tmpErrResult[0].Caption);

                // Check if Error result is returned for evaluation license or not
                this.ErrorResult = tmpErrResult.Count > 1 ? tmpErrResult[1] : tmpErrResult[0];
                // With two entries, the caption comes from the second and both messages are joined
                // on separate lines. With one entry it is used as is.
                this.ErrorResult.Message = (tmpErrResult.Count > 1 ? tmpErrResult[0].Message + "\r\n" + tmpErrResult[1].Message : tmpErrResult[0].Message).Trim();
                MessageService.Show(this.ErrorResult.Message, this.ErrorResult.Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                errors.Clear();

                return false;
            }

            if (output.Count > 0)
            {
                this.LicenseResult = Deserialize<LicenseResult>(output);
                output.Clear();
            }

            return success;
        }
        #endregion ### Interface Methods ###

        #region ### Methods ###
        /// <summary>
        /// Sends command to licensing service.
        /// </summary>
        /// <param name="command">The command to be executed.</param>
        /// <param name="languageId">The Culture/Language.</param>
        /// <returns>A boolean value indicates operation is success or not</returns>
        private bool SendCommand(String command, int languageId)
        {
            Process process = new Process();
            // Resolved from this assembly's folder, not the working directory.
            process.StartInfo.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "OneLicensingWrapper\\Licensing.Service.exe");
            process.StartInfo.Arguments = command + " " + languageId;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            //// Redirect the errors
            process.StartInfo.RedirectStandardError = true;
            // Handlers are attached before Start so no line is missed.
            process.ErrorDataReceived += new DataReceivedEventHandler(OnErrorDataReceived);
            //// Redirect the output 
            process.StartInfo.RedirectStandardOutput = true;
            process.OutputDataReceived += new DataReceivedEventHandler(OnOutputDataReceived);
            // Cleared so lines from a previous call are not mixed in.
            errors.Clear();
            output.Clear();

            // The process starts only if its signature verifies and its public key matches this
            // assembly's. Otherwise the result is false with empty lists.
            if (VerifyStrongName(process.StartInfo.FileName))
            {
                process.Start();
                // Both streams are read asynchronously before waiting, so a full pipe cannot stall
                // the child process.
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                // The parameterless WaitForExit also waits for the redirected streams to finish,
                // so both lists are complete afterwards.
                process.WaitForExit();

                return process.ExitCode == 0 ? true : false;
            }

            return false;
        }

        /// <summary>
        /// Process the errors if any.
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Arguments for the event</param>
        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null Data marks the end of the stream.
            if (e.Data != null)
            {
                errors.Add(e.Data);
            }
        }

        /// <summary>
        /// Process the output if any.
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">Arguments for the event</param>
        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                this.output.Add(e.Data);
            }
        }

        /// <summary>
        /// Method to find an xml string is matching with the specified type
        /// </summary>
        /// <typeparam name="T">Type to which xml string will be deserialized</typeparam>
        /// <param name="data">List of strings to be validated.</param>
        /// <returns>If matches returns with the specified type else exception.</returns>
        private static T Deserialize<T>(List<string> data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Count; i++)
            {
                // Lines are rejoined with line breaks to rebuild the XML text the process wrote.
                sb.AppendLine(data[i]);
            }

            using (StringReader reader = new StringReader(sb.ToString()))
            {
                XmlSerializer xSer = new XmlSerializer(typeof(T));
                return (T)xSer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Method to deserialize error xml string to type <c>ErrorResult</c>.
        /// </summary>
        /// <typeparam name="T">Type to which xml string will be deserialized</typeparam>
        /// <param name="data">List of strings to be validated.</param>
        /// <returns>If matches returns with the specified type else exception.</returns>
        private static List<T> DeserializeErrorResult<T>(List<string> data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Count; i++)
            {
                sb.AppendLine(data[i]);
            }

            using (StringReader reader = new StringReader(sb.ToString()))
            {
                XmlSerializer xSer = new XmlSerializer(typeof(List<T>));
                return (List<T>)xSer.Deserialize(reader);
            }
        }

        /// <summary>
        /// To verify the strong name of the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>A boolean value indicates wheter strong name is matching or not</returns>
        private static bool VerifyStrongName(string fileName)
        {
            bool forceVerification = false;

            // The file's own signature must verify before its key is compared.
            if (Native.StrongNameSignatureVerificationEx(fileName, false, ref forceVerification))
            {
                byte[] publicKeyStore = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
                // If this assembly carries no public key, the signature check alone decides.
                if (publicKeyStore != null && publicKeyStore.Length != 0)
                {
                    IntPtr signature, pPublicKey;
                    int publicKeyStoreLength, unmanagedPublicKeySize;

                    // The bytes behind the fourth output, unmanagedPublicKeySize long, are
                    // compared with this assembly's public key.
                    Native.StrongNameTokenFromAssemblyEx(fileName, out pPublicKey, out publicKeyStoreLength, out signature, out unmanagedPublicKeySize);
                    byte[] unmanagedPublicKey = new byte[unmanagedPublicKeySize];
                    Marshal.Copy(signature, unmanagedPublicKey, 0, unmanagedPublicKeySize);

                    // A length difference rejects the file. Otherwise every byte must match.
                    if (publicKeyStore.Length == unmanagedPublicKey.Length)
                    {
                        for (int i = 0; i < publicKeyStore.Length; i++)
                            if (publicKeyStore[i] != unmanagedPublicKey[i])
                                return false;
                        return true;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }
        # endregion ### Methods ###
    }
}
