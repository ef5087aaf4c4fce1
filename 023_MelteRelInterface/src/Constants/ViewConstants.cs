/*
 * Names the start page view; unlike its sibling constant classes, it extends no base class.
 */
using System;

namespace MelteRel.Interface.Constants
{
	public class ViewConstants
	{
		public const String StartPage = "StartPage";
	}
}
