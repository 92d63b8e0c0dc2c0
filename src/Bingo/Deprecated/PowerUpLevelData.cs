/*
 * Mutable struct of an int uses and a float fill, both zero by default.
 */
namespace Bingo.Deprecated
{
    public struct PowerUpLevelData
    {
        public int uses;
        public float fill;
    }
}
