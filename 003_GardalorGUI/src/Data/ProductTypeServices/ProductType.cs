namespace Gardalor.Data.ProductTypeServices
{
    public class ProductType
    {
        private readonly bool _isEdsRussiaServiceEnabled;

        public ProductType(bool isEdsRussiaServiceEnabled)
        {
            _isEdsRussiaServiceEnabled = isEdsRussiaServiceEnabled;
        }

        public bool IsEdsRussiaServiceEnabled()
        {
            return _isEdsRussiaServiceEnabled;
        }
    }
}
