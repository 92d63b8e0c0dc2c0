/*
 * Pairs a reward with its chance weight and sorts members by ascending weight, with any member
 * ranking after null. SetWeight lets NormalizeWeights rescale the weight after creation.
 */
namespace Velrilix.Framework.Casual.GachaBox
{
	public class GachaMember : System.IComparable<GachaMember>
	{
		public GachaMember(Reward _reward, float _weight)
		{
			reward = _reward;
			weight = _weight;
		}

		public Reward reward { get; private set; }
		public float weight { get; private set; }

		public int CompareTo(GachaMember other)
		{
			if (other == null)
			{
				return 1;
			}
			return weight.CompareTo(other.weight);
		}

		public void SetWeight(float _weight)
		{
			weight = _weight;
		}
	}
}
