using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using MelteRel.Infrastructure.Interface.UIElements;

namespace MelteRel.ApplicationBase.Interface.Commands
{
    /// <summary>
    /// Provides localized command information from a resource file.
    /// </summary>
    public abstract class CommandResourceProvider : ICommandResourceProvider
    {
        /// <summary>
        /// The resource manager is set once, in the constructor, and every lookup reads from it.
        /// </summary>
        private readonly ResourceManager resourceManager;
        /// <summary>
        /// The culture stays null until it is set. A null culture makes the resource manager use
        /// the thread's current UI culture.
        /// </summary>
        private CultureInfo culture;

        /// <summary>
        /// A tooltip is stored under its text key with "Tooltip_" in front. For example, the key
        /// "Save" gives the tooltip key "Tooltip_Save".
        /// </summary>
        private const string TOOLTIP_PREFIX = "Tooltip_";
        /// <summary>
        /// An image is stored under its text key with "Image_" in front. For example, the key
        /// "Save" gives the image key "Image_Save".
        /// </summary>
        private const string IMAGE_PREFIX = "Image_";
      /// <summary>
      /// Derived classes fill this table, which maps a command name to its resource key. A command
      /// that has no entry here gets an empty CommandItemInfo.
      /// </summary>
      protected Dictionary<string /*Command Name*/, string /*ResourceManager key*/> commandMappings = new Dictionary<string, string>();


        protected CommandResourceProvider(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// Gets the command text, tool-tip and image from the resource file.
        /// </summary>
        /// <param name="commandName">Name of the command.</param>
        /// <returns>
        /// A <see cref="CommandItemInfo" /> containing the commands Text, ToolTipText
        /// and image if found, otherwise a <see cref="CommandItemInfo" /> containing 
        /// <see cref="string.Empty" /> for its Text, ToolTipText and a <see langword="null" />
        /// reference for its image.
        /// </returns>
        /// <seealso cref="Culture"/>
        public CommandItemInfo GetCommand(string commandName)
        {
            return GetCommand(commandName, this.culture);
        }


        /// <summary>
        /// Gets the command text, tool-tip and image from the resource file
        /// using the specified culture format.
        /// </summary>
        /// <param name="commandName">Name of the command.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>
        /// A <see cref="CommandItemInfo" /> containing the commands Text, ToolTipText
        /// and image if found, otherwise a <see cref="CommandItemInfo" /> containing 
        /// <see cref="string.Empty" /> for its Text, ToolTipText and a <see langword="null" />
        /// reference for its image.
        /// </returns>
      public virtual CommandItemInfo GetCommand(string commandName, CultureInfo cultureInfo)
        {
            CommandItemInfo commandItemInfo = new CommandItemInfo();
            // A command with no mapping is not an error. The method just returns the default
            // CommandItemInfo.
            if (commandMappings.ContainsKey(commandName))
            {
                string resourceManagerKey = this.commandMappings[commandName];

                // A key that is missing from the resources makes GetString return null, so Text or
                // ToolTipText can be null even when the command is mapped.
                commandItemInfo.Text = this.resourceManager.GetString(resourceManagerKey, cultureInfo);
                commandItemInfo.ToolTipText = this.resourceManager.GetString(TOOLTIP_PREFIX + resourceManagerKey, cultureInfo);
                // The "as" cast yields null when the resource is missing or is not an Image, so
                // the caller sees no image rather than an exception.
                commandItemInfo.Image = this.resourceManager.GetObject(IMAGE_PREFIX + resourceManagerKey, cultureInfo) as System.Drawing.Image;
            }
            return commandItemInfo;
        }

      public CommandItemInfo this[string commandName]
        {
            get { return GetCommand(commandName, this.culture); }
        }

      public CommandItemInfo this[string commandName, CultureInfo cultureInfo]
        {
            get { return GetCommand(commandName, cultureInfo); }
        }

        public ResourceManager ResourceManager
        {
            get { return this.resourceManager; }
        }

        public CultureInfo Culture
        {
            get { return this.culture; }
            set { this.culture = value; }
        }

    }
}
