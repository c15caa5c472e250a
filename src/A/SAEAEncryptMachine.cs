/*
 * Holds a key length of 16 and static key state shared across instances.
 */
namespace A
{
    public sealed class SAEAEncryptMachine
    {
        private const int keyLength = 16;

        private static uint keyState;

        private static uint[] keyTable;
    }
}
