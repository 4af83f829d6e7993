namespace Bravoro
{
    public sealed partial class Ribbon
    {
        public Ribbon(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : base(factory)
        {
            InitializeComponent();
        }
    }
}
