/*
 * Gives fixed sheet coordinates for four named cells. Each static getter builds a new Position
 * struct, so a caller can change its copy without changing later reads.
 */
namespace ExcelConfiguratorModel.SheetPositions {
    public class Positions {
        public static Position DriveRefValue {
            get {
                return new Position { x = 3, y = 2 };
            }
        }

        /// <summary>
        /// Version is at x 4, y 7, the only position here whose y is not 2.
        /// </summary>
        public static Position Version {
            get {
                return new Position { x = 4, y = 7 };
            }
        }

        public static Position OptionModuleSlotA {
            get {
                return new Position { x = 5, y = 2 };
            }
        }

        public static Position OptionModuleSlotB {
            get {
                return new Position { x = 6, y = 2 };
            }
        }
    }

    public struct Position {
        public int x;
        public int y;
    }
}
