    /*
     * Pool keys for feedforward visuals. Icons use codes below 1000, in tens per action. Straight
     * lines use the 1000s and corners the 2000s. Each plain Potentially variant is its base code
     * plus one, and NoBottomPotentially is plus two.
     */
    namespace Pelsara.Mirage.Pooling
    {
        public enum FeedforwardVisualsPoolType
        {
            /// <summary>
            /// Zero is None, the default for an unset value.
            /// </summary>
            None = 0,
            
            IconAttack = 10,
            IconAttackPotentially = 11,
            IconAttackNoBottomPotentially = 12,

            IconMove = 20,
            IconMovePotentially = 21,
            IconMoveNoBottomPotentially = 22,

            IconAttackBase = 30,
            IconAttackBasePotentially = 31,
            
            IconPlaceBuilding = 40,

            IconPlaceSpell = 50,

            
            LineStraightUp = 1000,
            LineStraightUpPotentially = 1001,

            LineStraightLeft = 1010,
            LineStraightLeftPotentially = 1011,

            LineStraightRight = 1020,
            LineStraightRightPotentially = 1021,

            LineCornerForwardToLeft = 2000,
            LineCornerForwardToLeftPotentially = 2001,

            LineCornerForwardToRight = 2010,
            LineCornerForwardToRightPotentially = 2011

        }

}
