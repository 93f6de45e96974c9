/*
 * Checks that models of every type share one id registry. A Knight is found through its own type,
 * through its base type Piece and through the non-generic ClientModel. A lookup under an unrelated
 * type, or with a null id, gives null.
 */
using Pelsara.Mirage.Client;
using Xunit;

/// <summary>
/// The PlayerLoop collection keeps xUnit from running these tests in parallel with the other
/// classes that use the same static registries.
/// </summary>
[Collection("PlayerLoop")]
public class ClientModelTests
{
    public abstract class Piece : ClientModel<Piece>
    {
        protected Piece(string id) : base(id) { }
    }

    public class Knight : Piece
    {
        public Knight(string id) : base(id) { }
    }

    public class Square : ClientModel<Square>
    {
        public Square(string id) : base(id) { }
    }

    [Fact]
    public void OneRegistryServesEveryModelType()
    {
        ClientModel.ClearAll();
        var knight = new Knight("k1");
        var square = new Square("x0-y0");

        Assert.Same(knight, ClientModel<Piece>.FromId("k1"));
        Assert.Same(knight, ClientModel<Knight>.FromId("k1"));
        Assert.Same(square, ClientModel.FromId("x0-y0"));
        Assert.Null(ClientModel<Square>.FromId("k1"));
        Assert.Null(ClientModel<Piece>.FromId(null));

        Piece piece;
        Assert.True(ClientModel<Piece>.TryGetFromId("k1", out piece));
        Square missing;
        Assert.False(ClientModel<Square>.TryGetFromId("k1", out missing));
        Assert.Equal(new Piece[] { knight }, ClientModel<Piece>.GetAll());
        Assert.Equal(2, ClientModel.GetAll().Count);

        ClientModel.ClearAll();
        Assert.Null(ClientModel<Piece>.FromId("k1"));
        Assert.Empty(ClientModel.GetAll());
    }
}
