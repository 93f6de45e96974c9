using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage
{
    /// <summary>
    /// The board's scene services, found each time they are asked for.
    /// </summary>
    public static class SharedReferences
    {
        public static ITileGraphicsLocator BoardGraphics
        {
            get { return Service<ITileGraphicsLocator>.Instance; }
        }

        public static IBoardLocator BoardEffect
        {
            get { return Service<IBoardLocator>.Instance; }
        }

        public static ICardGraphicsLocator CardVisualsManager
        {
            get { return Service<ICardGraphicsLocator>.Instance; }
        }
    }
}
