/*
 * Greys out a power-up icon at Start when none are held.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;


public class PowerUpConverterListItem : MonoBehaviour {

    public Material desaturationMaterial;

    public Image powerupIcon;

    public BPItemLabel itemLabel;

    // Use this for initialization
    void Start () {

        this.SetSaturationOfIcon();	
    }

    public void SetSaturationOfIcon()
    {
        if (BingoPop.Get().Inventory.QuantityOfItem(this.itemLabel.itemKey) <= 0)
        {
            // A new material is copied from the asset, so setting _DesatAmount to 1 changes only
            // this icon; a positive quantity leaves the icon's material untouched.
            Material mat = new Material(this.desaturationMaterial);
            mat.SetFloat("_DesatAmount", 1.0f);
            this.powerupIcon.material = mat;
        }
    }


}
