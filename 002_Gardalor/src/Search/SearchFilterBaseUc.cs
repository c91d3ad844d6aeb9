using System.Windows.Controls;

namespace Gardalor.Search
{
    public class SearchFilterBaseUc : UserControl
    {
    }
}
