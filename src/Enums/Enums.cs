/*
 * Holds integer transition-state constants, with On equal to zero.
 */
namespace Enums
{
    public static class TransitionState
    {
        public const int On = 0;
    }
}
