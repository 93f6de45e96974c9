/*
 * Declares a single parameterless callback a service can implement.
 */
namespace Pelsara.Framework.Core.ServiceLocator
{

    public interface IOnServiceRegistered
    {
        void OnServiceRegistered();
    }
}
