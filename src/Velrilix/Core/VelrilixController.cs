namespace Velrilix.Core
{
	/// <summary>
	/// Base of every controller the game registers with VelrilixCore: initialized once, its content
	/// loaded by the content loader, updated each frame, told when the data changes, cleaned up.
	/// </summary>
	public class VelrilixController
	{
		public bool m_bInitialized;

		public virtual void Initialize()
		{
			m_bInitialized = true;
		}

		public virtual bool LoadContent()
		{
			return true;
		}

		public virtual void Update(float deltaTime)
		{
		}

		public virtual void OnDataUpdated()
		{
		}

		public virtual void Cleanup()
		{
			m_bInitialized = false;
		}
	}
}
