/*
 * Carries one FDT message request as plain data: the text plus the FDT button set, message type
 * and default button, stored as given with no conversion or validation. Values enter through a
 * constructor or the setters and are read back unchanged; MessageTranslator.GetTranslatedMessage
 * takes the same four values as separate arguments when Windows Forms equivalents are needed.
 */
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;

namespace MelteRel.ApplicationBase.Module.FDT
{
    /// <summary>
    /// A message object format form FDT.
    /// </summary>
    public class FDTMessageInformation
    {
        #region Fields
        private string message;
        private MessageButtonsEnum messageButtons;
        private MessageTypeEnum messageType;
        private DefaultMessageButtonsEnum defaultButton;
        #endregion

        #region Properties
        /// <summary>
        /// The message the DTM wants to notify the user
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Buttons the user can choose from
        /// </summary>
        public MessageButtonsEnum MessageButtons
        {
            get { return messageButtons; }
            set { messageButtons = value; }
        }

        /// <summary>
        /// Message type is usually Information or Error or Question.
        /// </summary>
        public MessageTypeEnum MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        /// <summary>
        /// Untranslated FDT default-button value, stored as received.
        /// </summary>
        public DefaultMessageButtonsEnum DefaultButton
        {
            get { return defaultButton; }
            set { defaultButton = value; }
        }

        #endregion

        #region Ctor/Dtor
        /// <summary>
        /// Leaves Message null and each enum field at its type's default value until the setters
        /// run.
        /// </summary>
        public FDTMessageInformation()
        {
            
        }
        /// <summary>
        /// Leaves Message null; DefaultButton is set through its property, whose setter only stores
        /// the field, so the effect matches a direct assignment.
        /// </summary>
        public FDTMessageInformation(MessageButtonsEnum messageButtons, MessageTypeEnum messageType, DefaultMessageButtonsEnum defaultButton)
        {
            this.messageButtons = messageButtons;            
            this.messageType = messageType;
            DefaultButton = defaultButton;
        }
        public FDTMessageInformation(string message, MessageButtonsEnum messageButtons,
                                  MessageTypeEnum messageType, DefaultMessageButtonsEnum defaultButton)
        {            
            this.message = message;
            this.messageButtons = messageButtons;
            this.messageType = messageType;
            DefaultButton = defaultButton;
        }
        #endregion
    }
}
