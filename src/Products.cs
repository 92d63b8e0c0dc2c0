/*
 * Serves product reference records as BPProduct objects built with the inventory and
 * purchase-scale controllers. Initialize must supply those two and the feature flags before any
 * lookup, because GetProduct reads the flag first. Lookups return null while the
 * "new_lto_system_2017" flag is off, or when the record is missing or fails its own IsValid check.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual.Sales;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;

/// <summary>
/// Reference data wrapper for accessing product data.
/// </summary>
public class Products : DepotController<BPDataStoreController>, ProductController
{
  public Products(BPDataStoreController controller) : base(controller) { }

  DepotEntity<RDProduct> m_Products
  {
    get { return m_dataStoreController.Data.M28_Products; }
  }

  #region ProductController

  BPInventoryController m_inventory;
  Bingo.ReferenceData.PurchaseScales m_purchaseScales;
  Features m_features;

  public void Initialize(BPInventoryController inventoryController, PurchaseScales purchaseScales, Features features)
  {
      m_inventory = inventoryController;
      m_purchaseScales = purchaseScales;
      m_features = features;
  }

  public Product Get(string productReference)
  {
      return GetProduct(productReference);
  }

  /// <summary>
  /// References that yield no product are logged and skipped. The result keeps input order and may
  /// be shorter than the input.
  /// </summary>
  public List<Product> Get(List<string> productReferences)
  {
      List<Product> products = new List<Product>();
      foreach (var reference in productReferences)
      {
          Product product = GetProduct(reference);
          if(product != null)
          {
              products.Add(product);
          }
          else
          {
              Debug.LogError("Error product not found: " + reference);
          }
      }
      return products;
  }

  #endregion

  public BPProduct GetProduct(string reference)
    {
        // Only currecnty used for the lto product. If this branch is accessed erroneously before its features are loaded things go wrong hav extra check for now.
        if(!m_features.GetValue("new_lto_system_2017"))
        {
            return null;
        }
        RDProduct rd = m_Products.Get(reference);
        if (rd == null || !rd.IsValid())
        {
            return null;
        }
        // Each call constructs a new BPProduct from the record; nothing is cached here.
        return new BPProduct(rd, m_inventory, m_purchaseScales);
    }
}
