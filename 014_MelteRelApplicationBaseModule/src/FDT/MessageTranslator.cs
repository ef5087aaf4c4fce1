/*
 * Converts FDT dialog values into Windows Forms message box values, and converts a Windows Forms
 * dialog result back into an FDT result. GetTranslatedMessage runs the three private switch
 * translators independently and packs their output with the text into a MessageInformation, which
 * is a plain holder with no logic. Unlike the mapping in EnvironmentGUICallBack.ShowDialog, the
 * translators never throw on an unlisted input but fall back to a fixed default, while
 * TranslateResult relies on matching enum member names.
 */
using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Services;

namespace MelteRel.ApplicationBase.Module.FDT
{
    /// <summary>
    /// Maps FDT dialog enums to Windows Forms message box enums
    /// </summary>
    public sealed class MessageTranslator
    {
        public static MessageInformation GetTranslatedMessage(string message, MessageButtonsEnum buttons, MessageTypeEnum messageType, DefaultMessageButtonsEnum defaultButton)
        {
            // Each value is translated on its own, so the default button is not adjusted to the
            // button set: DMsecond gives Button2 even with YesNoCancel.
            MessageBoxButtons translatedButtons = TranslateButtonsType(buttons);
            MessageBoxIcon translatedMessageType = TranslateMessageType(messageType);
            MessageBoxDefaultButton translatedDefaultButton = TranslateDefaultButton(defaultButton);

            return new MessageInformation(message,translatedButtons,translatedMessageType,translatedDefaultButton);
        }

        /// <summary>
        /// The FDT answer for the button chosen: each is named as the dialog result with "RM"
        /// before it, for example No gives RMNo.
        /// </summary>
        public static ResultMessageEnum TranslateResult(DialogResult result)
        {
            // Builds the member name from the dialog result's name, e.g. DialogResult.Retry
            // becomes "RMRetry" and parses to RMRetry; a result whose name has no matching RM
            // member makes Enum.Parse throw ArgumentException, and the match is case-sensitive.
            return (ResultMessageEnum)System.Enum.Parse(typeof(ResultMessageEnum), "RM" + result);
        }

        private static MessageBoxButtons TranslateButtonsType(MessageButtonsEnum buttons)
        {
            // OK is the fallback, so an FDT button value missing from the switch yields an OK-only
            // box instead of an exception.
            MessageBoxButtons messageButtons = MessageBoxButtons.OK;
            switch (buttons)
            {
                case MessageButtonsEnum.MBAbortRetryIgnore:
                    messageButtons = MessageBoxButtons.AbortRetryIgnore;
                    break;
                case MessageButtonsEnum.MBOK:
                    messageButtons = MessageBoxButtons.OK;
                    break;
                case MessageButtonsEnum.MBOKCancel:
                    messageButtons = MessageBoxButtons.OKCancel;
                    break;
                case MessageButtonsEnum.MBRetryCancel:
                    messageButtons = MessageBoxButtons.RetryCancel;
                    break;
                case MessageButtonsEnum.MBYesNo:
                    messageButtons = MessageBoxButtons.YesNo;
                    break;
                case MessageButtonsEnum.MBYesNoCancel:
                    messageButtons = MessageBoxButtons.YesNoCancel;
                    break;
            }
            return messageButtons;
        }

        private static MessageBoxIcon TranslateMessageType(MessageTypeEnum messageType)
        {
            // Asterisk, the info icon, is returned for any message type not listed below.
            MessageBoxIcon msgIcon = MessageBoxIcon.Asterisk;

            switch (messageType)
            {
                case MessageTypeEnum.IMGError:
                    // The same error and warning icons as in ShowDialog, for matching output.
                    msgIcon = MessageBoxIcon.Hand;
                    break;
                case MessageTypeEnum.IMGInfo:
                    msgIcon = MessageBoxIcon.Asterisk;
                    break;
                case MessageTypeEnum.IMGQuestion:
                    msgIcon = MessageBoxIcon.Question;
                    break;
                case MessageTypeEnum.IMGWarning:
                    msgIcon = MessageBoxIcon.Exclamation;
                    break;               
            }
            return msgIcon;
        }

        private static MessageBoxDefaultButton TranslateDefaultButton(DefaultMessageButtonsEnum defaultButton)
        {
            // Button1 is returned for any default-button value not listed below.
            MessageBoxDefaultButton msgDefaultButton = MessageBoxDefaultButton.Button1;
            switch (defaultButton)
            {
                case DefaultMessageButtonsEnum.DMfirst:
                    msgDefaultButton = MessageBoxDefaultButton.Button1;
                    break;    
                case DefaultMessageButtonsEnum.DMsecond:
                    {                        
                        // Always the second position, whatever the button set; ShowDialog instead
                        // picks Button3 for YesNoCancel.
                        msgDefaultButton = MessageBoxDefaultButton.Button2;                     
                        
                        break;
                    }
                case DefaultMessageButtonsEnum.DMthird:
                    {
                        // Chosen without checking that the button set has a third button, e.g.
                        // DMthird with OK still yields Button3.
                        msgDefaultButton = MessageBoxDefaultButton.Button3;                        

                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton1:
                    {
                        msgDefaultButton = MessageBoxDefaultButton.Button1;                        
                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton2:
                    {
                        
                            msgDefaultButton = MessageBoxDefaultButton.Button2;                        

                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton3:
                    {
                            // DMbutton3 maps to the second position for every button set, whereas
                            // ShowDialog gives Button1 when the set is RetryCancel.
                            msgDefaultButton = MessageBoxDefaultButton.Button2;                        

                        break;
                    }
                case DefaultMessageButtonsEnum.DMbutton4:
                    {

                        // DMbutton4 gives the first position, the same result as DMfirst and
                        // DMbutton1.
                        msgDefaultButton = MessageBoxDefaultButton.Button1;
                        break;
                    }
            }
            return msgDefaultButton;
        }
    }

    /// <summary>
    /// Message information mapped to Windows Forms message box values
    /// </summary>
    public class MessageInformation
    {
        private string messageString;
        private MessageBoxButtons messageBoxButtons;
        private MessageBoxIcon messageBoxIcon;
        private MessageBoxDefaultButton messageBoxDefaultButton;

        public string Message
        {
            get { return messageString; }
            set { messageString = value; }
        }
        
        public MessageBoxButtons Buttons
        {
            get { return messageBoxButtons; }
            set { messageBoxButtons = value; }
        }

        public MessageBoxIcon Icon
        {
            get { return messageBoxIcon; }
            set { messageBoxIcon = value; }
        }

        public MessageBoxDefaultButton DefaultButton
        {
            get { return messageBoxDefaultButton; }
            set { messageBoxDefaultButton = value; }
        }

        /// <summary>
        /// Leaves Message null and the enums at their zero values: OK buttons, no icon and Button1
        /// as default.
        /// </summary>
        public MessageInformation()
        {

        }
        /// <summary>
        /// Stores the four values as given; nothing ties the default button to the number of
        /// buttons.
        /// </summary>
        public MessageInformation(string messageString, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, MessageBoxDefaultButton messageBoxDefaultButton)
        {
            this.messageString = messageString;
            this.messageBoxButtons = messageBoxButtons;
            this.messageBoxIcon = messageBoxIcon;
            this.messageBoxDefaultButton = messageBoxDefaultButton;
        }
    }

}
