/*
 * Base for scoreboard query types, where IsValid returns true unless a subclass overrides it.
 */
namespace Velrilix.Library.Scoreboards
{
    public class ScoreboardQueryObject
    {
        public ScoreboardQueryObject()
        {
        }

        public virtual bool IsValid()
        {
            return true;
        }
    }
}
