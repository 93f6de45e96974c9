/*
 * Checks the service locator's registration: the hooks called on register and on replace,
 * references and waiters that resolve when a later registration arrives, and registrations under
 * string ids that fall back to the plain one. The default locator is emptied before each test
 * because registrations are shared statically.
 */
using Pelsara;
using Pelsara.Framework.Core.ServiceLocator;
using Xunit;

[Collection("PlayerLoop")]
public class ServiceLocatorTests
{
    /// <summary>
    /// Counts the register and unregister hooks, so tests can tell when the locator calls each one.
    /// </summary>
    public class Counter : IOnRegister, IOnUnregister
    {
        public int Registered;
        public int Unregistered;

        void IOnRegister.OnRegister()
        {
            Registered++;
        }

        void IOnUnregister.OnUnregister()
        {
            Unregistered++;
        }
    }

    public ServiceLocatorTests()
    {
        ServiceLocator.Default.RemoveAll();
    }

    [Fact]
    public void AReferenceFindsAServiceRegisteredAfterIt()
    {
        ServiceReference<Counter> reference = default(ServiceReference<Counter>);
        ServiceLocator.ServiceReference<Counter> qualified = new ServiceLocator.ServiceReference<Counter>();
        Counter waited = null;
        // The callback is held until an instance is registered and runs during that Register call.
        reference.WaitForInstance(c => waited = c);
        Assert.Null(reference.Reference);
        Assert.False(reference.IsReady);

        var counter = new Counter();
        Service<Counter>.Register(counter, true);
        Assert.Same(counter, waited);
        Assert.Same(counter, reference.Reference);
        Assert.Same(counter, qualified.Reference);
        Assert.True(reference.IsReady);

        Service<Counter>.Unregister();
        Assert.Null(Service<Counter>.Instance);
        // Unregistering clears the instance but not what the reference last cached.
        Assert.Same(counter, reference.CachedReference);
    }

    [Fact]
    public void RegisteringCallsOnRegisterAndReplacingCallsOnUnregister()
    {
        var first = new Counter();
        var second = new Counter();
        Service<Counter>.Register(first, true);
        Assert.Equal(1, first.Registered);

        Service<Counter>.Register(second, true);
        Assert.Equal(1, first.Unregistered);
        Assert.Equal(1, second.Registered);
        // With the second argument false, registering over an existing instance throws and leaves
        // the current one in place.
        Assert.Throws<System.InvalidOperationException>(() => Service<Counter>.Register(first, false));
        Assert.Same(second, Service<Counter>.Instance);
    }

    [Fact]
    public void RegistrationsUnderIdsAreKeptApartAndAnIdWithoutOneGetsThePlainOne()
    {
        ServiceReference<Counter> grid = "grid";
        ServiceReference<Counter> board = new ServiceReference<Counter>("board");
        // Assigning null gives a reference without an id.
        ServiceReference<Counter> plain = null;
        var gridCounter = new Counter();
        ServiceLocator.Default.RegisterInstance(gridCounter, "grid");
        Assert.Null(plain.Reference);
        Assert.Null(board.Reference);
        Assert.Throws<System.InvalidOperationException>(() => ServiceLocator.Default.GetService<Counter>("board", false));

        var plainCounter = new Counter();
        Counter waited = null;
        board.WaitForInstance(c => waited = c);
        ServiceLocator.Default.RegisterInstance(plainCounter);
        Assert.Same(gridCounter, grid.Reference);
        Assert.Same(plainCounter, plain.Reference);
        // An id with no registration of its own resolves to the plain registration, and its
        // pending waiter runs at that point.
        Assert.Same(plainCounter, board.Reference);
        Assert.Same(plainCounter, waited);
    }
}
