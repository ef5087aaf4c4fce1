/*
 * Holds how a command appears in the UI: the site it belongs to, its text, tooltip, image, status
 * and shortcut key, plus the name of the event it fires. Instances are built fluently. WithSite
 * creates one for a site, and each With method or BindTo sets one field and returns the same
 * instance, so calls chain, for example WithSite(site).WithText(text).BindTo(eventName).
 * CommandStatus and ShortCut have no fluent setter and are set only through their properties.
 */
using Microsoft.Practices.CompositeUI.Commands;
using System.Drawing;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Module.Commands
{
    public class CommandVisualInfo
    {
        string siteName;
        string text;
        Image image;
        string tooltip;
        CommandStatus commandStatus;
        string eventName;
        Keys shortcut;

        public string EventName
        {
            get
            {
                return this.eventName;
            }
            set
            {
                this.eventName = value;
            }
        }
        public string SiteName
        {
            get
            {
                return this.siteName;
            }
            set
            {
                this.siteName = value;
            }
        }
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }
        public string Tooltip
        {
            get
            {
                return this.tooltip;
            }
            set
            {
                this.tooltip = value;
            }
        }
        public CommandStatus CommandStatus
        {
            get
            {
                return this.commandStatus;
            }
            set
            {
                this.commandStatus = value;
            }
        }

        public Keys ShortCut
        {
            get { return shortcut; }
            set { shortcut = value; }
        }

        /// <summary>
        /// The site name is the only value set at construction; every other field keeps its default
        /// (null, or the enum's zero value) until it is set.
        /// </summary>
        public CommandVisualInfo(string siteName)
        {
            this.siteName = siteName;
        }

        public static CommandVisualInfo WithSite(string siteName)
        {
            return new CommandVisualInfo(siteName);
        }
        

        public CommandVisualInfo WithText(string text)
        {
            this.text = text;
            return this;
        }

        public CommandVisualInfo WithTooltip(string text)
        {
            this.tooltip = text;
            return this;
        }

        public CommandVisualInfo WithImage(Image image)
        {
            this.image = image;
            return this;
        }

        /// <summary>
        /// Unlike the With methods, this sets the event the command is tied to rather than a
        /// display value; it still returns this so it can end a chain.
        /// </summary>
        public CommandVisualInfo BindTo( string eventName)
        {
            this.eventName = eventName;
            return this;
        }
    }
}
