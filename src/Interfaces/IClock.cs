/*
 * Declares a contract for pausing for a given number of milliseconds.
 */
namespace Obrolia.Tools.Utils.Interfaces
{
    public interface IClock
    {
        void Delay(int milliseconds);
    }
}
