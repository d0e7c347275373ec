namespace SydaRix
{
    public class NetDiskController:SydaRixControl.NotifyPropertyClass
    {
        private int m_SelectedOperation;
        public int SelectedOperation
        {
            get { return m_SelectedOperation; }
            set { m_SelectedOperation = value; }
        }
        public NetDiskController()
        {

        }

    }


}
