/*
 * A depot controller for modes with no members of its own beyond the base constructor.
 */
using Velrilix.Library.ReferenceData;
using Bingo.ReferenceData;

namespace Bingo.ReferenceData
{
  public class Modes : DepotController
  {
    public Modes(BPDataStoreController controller) : base(controller) { }
    }
}
