/*
 * Exposes a Besier point input that animations can target.
 */
using Infra.AtoB;

namespace Game.Scripts.UI
{
    public interface IBesierPointable
    {
        BesierPointInput Point { get; }
    }
}
