/*
 * Pairs a service registration, fixed at construction, with a mutable IsReady flag that starts
 * false.
 */
namespace Pelsara.Framework.Core.ServiceLocator
{
    public class ServiceRegistrationData
    {
        public bool IsReady;
        public readonly IServiceRegistration Registration;

        public ServiceRegistrationData(IServiceRegistration registration)
        {
            Registration = registration;
        }
    }
}
