/*
 * Holds the protected state that derived containers such as SAEAStandardDataContainer read and
 * write: buffers, lengths, a check byte and an SAEAEncryptMachine.
 */
using System.Linq.Expressions;


namespace A
{
    public partial class SAEADataContainer
    {
        public int dataLength;

        protected int rawLength;

        protected int dataIndex;

        protected int size;  // 사이즈

        protected byte[] dataBuffer;

        protected byte checkByte;

        protected aa[] blocks;

        protected byte[] workBuffer;

        protected SAEAEncryptMachine encryptMachine;
    }
}
