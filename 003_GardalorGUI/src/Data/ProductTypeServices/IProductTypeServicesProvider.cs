namespace Gardalor.Data.ProductTypeServices
{
    public interface IProductTypeServicesProvider
    {
        ProductType GetProductType();
    }
}
