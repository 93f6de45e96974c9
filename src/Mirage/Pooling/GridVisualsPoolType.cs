    /*
     * Pool keys for grid edge pieces; None is zero and the rest run 1 to 5.
     */
    namespace Pelsara.Mirage.Pooling
    {
        public enum GridVisualsPoolType
        {
            None = 0,
            
            Fill = 1,
            Straight = 2,
            InnerCorner = 3,
            OuterCorner = 4,
            CrossSection = 5
        }
    }
