using System;

namespace com.bridara.common
{

    ///<summary>
    ///[ kr ] 버퍼를 읽으려는데 쓰여진 데이터가 없을 때 발생 시킨다.
    ///[ en ] It occurs if you have not written data when you try to read the buffer.
    ///</summary>
    public class BufferUnderflowException : Exception
    {

        /// <summary>
        /// ByteBuffer reports range errors with IndexOutOfRangeException, not with this type.
        /// </summary>
        public BufferUnderflowException()
        {
        }
    }
}
