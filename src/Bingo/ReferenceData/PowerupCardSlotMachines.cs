/*
 * Looks up powerup card slot machine records by key in the data store. A missing key logs a debug
 * message and returns null, so callers must handle a null result.
 */
using Velrilix.Library.ReferenceData;
using Bingo.ReferenceData;
using UnityEngine;


namespace Bingo.ReferenceData
{
  public class PowerupCardSlotMachines : DepotController<BPDataStoreController>
  {
    public PowerupCardSlotMachines(BPDataStoreController controller) : base(controller) { }

    DepotEntity<RDPowerupCardSlotMachine> m_PowerupCardSlotMachines
    {
      get { return m_dataStoreController.Data.M25_PowerupCardSlotMachines; }
    }


    public RDPowerupCardSlotMachine GetSlotMachineDataByRef(string slotRef)
    {
      RDPowerupCardSlotMachine data = m_PowerupCardSlotMachines.Get(slotRef);
      if (data == null)
      {
        Debug.Log("PowerupCardSlotMachineController::GetSlotMachineDataByRef: Couldn't find slot machine with name = " + slotRef);
      }
      return data;
    }
  }
}
