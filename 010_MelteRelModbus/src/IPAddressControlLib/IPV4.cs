/*
 * Declares three internal enums whose first members, None, Forward and None, each default to zero.
 */
namespace IPAddressControlLib {

    internal enum Action{
	    None,
	    Trim,
	    Home,
	    End
    }

    internal enum Direction {
	    Forward,
	    Reverse
    }

    internal enum Selection
    {
	    None,
	    All
    }
}
