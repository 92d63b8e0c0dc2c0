
/*
 * Abstract base that requires subclasses to implement Update, which receives a deltaTime float.
 */
namespace Velrilix.Framework.Casual.Logic
{
	public abstract class LogicController
	{
		public abstract void Update( float deltaTime );
	}
}
