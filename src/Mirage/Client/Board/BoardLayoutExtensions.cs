/*
 * Binds the generic EnumExtensions base to the BoardLayout enum type.
 */
using System;
namespace Pelsara.Mirage.Client.Board
{
    public class BoardLayoutExtensions : EnumExtensions<BoardLayout>
    {
    }
}
