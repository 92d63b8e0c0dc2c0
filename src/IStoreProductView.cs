/*
 * Exposes the StoreItem that a store product view displays.
 */
using Bingo.ReferenceData;

public interface IStoreProductView
{
    StoreItem GetViewProductData();
}
