using System;
using fastJSON;

namespace Velrilix.Framework.Casual.Bingo
{
    /// <summary>
    /// Defines Equals(Coordinate) only, so the object Equals and GetHashCode overrides are not
    /// provided and keys in hashed collections use the default struct comparison.
    /// </summary>
    public struct Coordinate : IEquatable<Coordinate>
    {
        public int column;
        public int row;

        public Coordinate(int c, int r)
        {
            column = c;
            row = r;
        }

        public bool Equals(Coordinate other)
        {
            return ((column == other.column) && (row == other.row));
        }
    }

    // extend TileLocation to identify powerups
    public class PowerupLocation : TileLocation
    {
        public int powerupType;
        public int calledAfter;

        /// <summary>
        /// Power-up with no card position: column and row are -1 and the pattern is 0, the same as
        /// an unplaced TileLocation.
        /// </summary>
        public PowerupLocation(int type, int after)
        {
            powerupType = type;
            calledAfter = after;

            bitPattern = 0;
            coordinate = new Coordinate(-1, -1);
        }

        /// <summary>
        /// calledAfter is stored as given and is not checked here.
        /// </summary>
        public PowerupLocation(int type, int after, Coordinate coords, int pattern) : base(coords, pattern)
        {
            powerupType = type;
            calledAfter = after;
        }
    }

    // abstracts a card position into row, col and bitPattern value
    public class TileLocation
    {
        public int bitPattern;              // flags used to convert between a bool grid to these values
        public Coordinate coordinate;       // abstracts col and row into 2 values

        /// <summary>
        /// Column and row of -1 mark an unplaced location.
        /// </summary>
        public TileLocation()
        {
            bitPattern = 0;
            coordinate = new Coordinate(-1, -1);
        }

        public TileLocation(Coordinate coords, int pattern)
        {
            bitPattern = pattern;
            coordinate = coords;
        }
    }   
}
