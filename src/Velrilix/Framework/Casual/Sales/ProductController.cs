/*
 * Fetches products by reference, either one at a time or as a list for a list of references.
 */
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Sales
{
    public interface ProductController
    {
        Product Get(string productReference);
        List<Product> Get(List<string> productReferences);
    }

}
