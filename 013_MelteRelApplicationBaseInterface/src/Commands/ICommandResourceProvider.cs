/*
 * Declares lookup of CommandItemInfo by command name, with or without an explicit CultureInfo, and
 * exposes a ResourceManager and a settable Culture.
 */
#region Using Directives
using System.Globalization;
using System.Resources;
using MelteRel.Infrastructure.Interface.UIElements;
#endregion
namespace MelteRel.ApplicationBase.Interface.Commands
{
    public interface ICommandResourceProvider
    {
        CommandItemInfo GetCommand( string commandName );
        CommandItemInfo GetCommand( string commandName, CultureInfo cultureInfo );
        /// <summary>
        /// The indexers take the same arguments as the two GetCommand overloads.
        /// </summary>
        CommandItemInfo this[ string commandName ] { get; }
        CommandItemInfo this[ string commandName, CultureInfo cultureInfo ] { get; }
        ResourceManager ResourceManager { get; }
        CultureInfo Culture { get; set; }
    }
}
