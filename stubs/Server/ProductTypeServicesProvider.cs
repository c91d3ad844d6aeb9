// Stand-in for the server's product type: the product the server is licensed as comes with the
// licence, which the stand-in does not have, so no extra product service is enabled.
using Gardalor.Data.ProductTypeServices;

namespace Server
{
    public class ProductTypeServicesProvider : IProductTypeServicesProvider
    {
        public ProductType GetProductType()
        {
            return new ProductType(false);
        }
    }
}
