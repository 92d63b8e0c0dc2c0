/// <summary>
/// Holds a high-stakes card select view and an index; its click does nothing.
/// </summary>
public class BDCardSelectPlayHighStakes : ButtonDelegate
{
   public HighStakesCardSelectView highStakesCardSelectView;

   public int index;

   public override void OnClick()
   {
   }
}
