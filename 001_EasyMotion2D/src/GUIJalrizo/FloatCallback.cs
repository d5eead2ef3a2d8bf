/*
 * Callback that takes a single float, visible only inside this assembly.
 */
namespace GUIJalrizo
{
    internal delegate void FloatCallback(float param);
}
