using System;

namespace com.bridara.common
{

    ///<summary>
    ///[ kr ] 버퍼의 데이터가 모두 읽혔는 데 읽어 들이려 할 경우 발생 시킨다.
    ///[ en ] It occurs when you try to read after all of the data in the buffer has been read.
    ///</summary>
    public class BufferOverflowException : Exception
    {

        /// <summary>
        /// ByteBuffer signals running past limit with IndexOutOfRangeException instead of this.
        /// </summary>
        public BufferOverflowException()
        {
        }
    }
}
