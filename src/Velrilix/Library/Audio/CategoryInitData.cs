/*
 * Holds one audio category's settings: a priority, which defaults to 128, and a volume, which
 * defaults to 1.0 when the constructor does not give them.
 */
namespace Velrilix.Library.Audio
{ 
    public class CategoryInitData
    {

        public int m_nPriority;
        public float m_fVolume;
        public CategoryInitData()
        {
            m_nPriority = 128;
            m_fVolume = 1.0f;
        }

        public CategoryInitData(float volume)
        {
            m_fVolume = volume;
            m_nPriority = 128;
        }
        public CategoryInitData(float volume, int priority)
        {
            m_fVolume = volume;
            m_nPriority = priority;
        }
        
    }
}
