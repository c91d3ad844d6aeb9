namespace Gardalor.GUI
{
    /// <summary> Interaction logic for UserScenarioPanel.xaml </summary>
    public partial class UserScenarioPanel
    {
        public UserScenarioPanel()
        {
            InitializeComponent();
        }
    }
}
