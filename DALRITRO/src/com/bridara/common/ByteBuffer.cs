using System;

namespace com.bridara.common
{

    /// <summary>
    ///   <para>
    ///   기본 자료형 데이터를 바이트 배열에 쓰고 읽는 버퍼.
    ///   </para>
    ///   <para>
    ///   버퍼는 세 포인터로 관리된다. <code>mark, limit, position</code>
    ///   </para>
    ///   <para>
    ///   put , get 수행 시 포인터는 항상 증가한다.<br />
    ///   인덱스 연산(mark + index)을 수행 하여도 포인터는 변화 하지 않는다. <br />
    ///   생성 시 포인터의 값은 다음과 같다. <br />
    ///   <code>
    ///   limit := startOffset + byteCount;
    ///   position := startOffset;
    ///   mark := startOffset;
    ///   </code>
    ///   </para>
    /// </summary>
    public class ByteBuffer
    {
        /// <summary>
        /// 새로운 바이트 버퍼를 생성한다.
        /// </summary>
        public static ByteBuffer allocate(int capacity)
        {
            byte[] arr = new byte[capacity];
            // The new buffer covers the whole array: position and mark are 0 and limit is the
            // capacity.
            return new ByteBuffer(arr, 0, capacity);
        }

        /// <summary>
        /// 전달 인자의 배열 요소로 부터 새로운 바이트 버퍼를 작성한다.
        /// </summary>
        public static ByteBuffer wrap(byte[] array, int start, int byteCount)
        {
            // The range must lie inside the array; byteCount may be zero.
            if (start < 0 || array.Length <= start || byteCount < 0 || array.Length < start + byteCount)
            {
                throw new ArgumentException();
            }

            // The array is not copied, so the buffer and the caller share it.
            return new ByteBuffer(array, start, byteCount);
        }

        /// <summary>
        /// 전달 인자의 배열 요소로 부터 새로운 바이트 버퍼를 작성한다.
        /// </summary>
        public static ByteBuffer wrap(byte[] array)
        {
            return wrap(array, 0, array.Length);
        }

        /// <summary>
        /// The setters keep 0 &lt;= mark &lt;= position &lt;= limit &lt;= capacity. put and get
        /// advance only position.
        /// </summary>
        private int mLimit;
        private int mPosition;
        private int mMark;
        private byte[] mBuffer;

        private ByteBuffer(byte[] arr, int startOffset, int byteCount)
        {
            // Pointers are absolute array indexes, so a wrapped buffer starts at startOffset, not
            // 0.
            mLimit = startOffset + byteCount; // end pointer
            mMark = mPosition = startOffset; // begin pointer
            mBuffer = arr;
        }

        /// <summary>
        /// 버퍼의 생성된 배열 데이터 요소를 반환한다.
        /// </summary>
        public byte[] array()
        {
            // Returns the backing array itself, including bytes outside the mark-to-limit range.
            return mBuffer;
        }

        /// <summary>
        /// 버퍼의 용량을 반환한다.
        /// </summary>
        public int capacity()
        {
            return mBuffer.Length;
        }

        /// <summary>
        /// 버퍼의 포인터값을 반환한다.
        /// </summary>
        public int position()
        {
            return mPosition;
        }

        /// <summary>
        /// 버퍼의 제한 값을 반환한다.
        /// </summary>
        public int limit()
        {
            return mLimit;
        }

        /// <summary>
        /// 버퍼의 마크 포인터 값을 반환한다.
        /// <para>
        /// 마크 포인터값은 put, get 연산을 수행 하여도 변화 하지 않는다.
        /// </para>
        /// </summary>
        public int mark()
        {
            return mMark;
        }

        /// <summary>
        /// 버퍼 포인터를 0 으로, 제한 값을 용량으로 초기화 한다.
        /// <para>
        /// putXXX() 연산 해야 하는 버퍼 데이터를 재사용 하기 위해 사용 한다.
        /// </para>
        /// </summary>
        public void clear()
        {
            // Resets to 0 and the full capacity, not to the wrap offset, so after clear the whole
            // array is writable.
            mLimit = capacity();
            mPosition = 0;
            mMark = 0;
        }

        /// <summary>
        /// 버퍼의 제한 값을 현재 포인터 값으로 설정하고 포인터와 마크 포인터를 0으로 초기화 한다.
        /// <para>
        /// getXXX() 연산 해야 하는 버퍼 데이터를 재사용 하기 위해 사용 한다.
        /// </para>
        /// </summary>
        public void flip()
        {
            // Example: after six bytes are put into allocate(16), flip leaves limit 6 and position
            // 0, so reads stop after the six written bytes.
            mLimit = mPosition;
            mPosition = mMark = 0;
        }

        /// <summary>
        /// 버퍼 포인터를 현재 위치에서 인자로 전해진 위치로 수동 이동시킨다.
        /// </summary>
        public void position(int newPosition)
        {
            // position may equal limit, which means nothing remains to read or write.
            if (newPosition < 0 || mLimit < newPosition) throw new ArgumentException();

            mPosition = newPosition; // 포인터 값을 변경

            // This keeps mark at or below position; a mark past the new position would let reset
            // move forward.
            if (newPosition < mMark) mMark = 0; // 마크 포인터가 변경 된 포인터 값 보다 크면 값를 초기화 한다.
        }

        /// <summary>
        /// 버퍼의 제한 값을 수동으로 설정 한다.
        /// </summary>
        public void limit(int newLimit)
        {
            if (newLimit < 0 || capacity() < newLimit) throw new ArgumentException();

            mLimit = newLimit;

            // position and mark are pulled back so neither lies beyond the new limit.
            if (newLimit < mPosition) mPosition = newLimit;

            if (newLimit < mMark) mMark = 0;
        }

        /// <summary>
        /// 현재 포인터 값을 마크 포인터에 반영 한다.
        /// </summary>
        public void setMark()
        {
            mMark = mPosition;
        }

        /// <summary>
        /// 버퍼 포인터 값을 마크 포인터의 값으로 이동 시킨다.
        /// </summary>
        public void reset()
        {
            // Moves position back to mark; mark itself is unchanged, so reset can be repeated.
            mPosition = mMark;
        }

        /// <summary>
        /// 버퍼 포인터 값과 마크 포인터의 값을 모두 0 으로 초기화 한다.
        /// </summary>
        public void rewind()
        {
            // Goes back to 0 even for a wrapped buffer. limit is kept, so data already written can
            // be read again.
            mPosition = mMark = 0;
        }

        #region 데이터 쓰기

        /// <summary>
        /// 주어진 배열의 값을 버퍼에 쓴다.
        /// </summary>
        private void __puts(int index, byte[] src)
        {
            __puts(index, src, 0, src.Length);
        }

        /// <summary>
        /// 주어진 배열의 값을 버퍼에 쓴다.
        /// src 배열의 srcOffset 에서 부터 byteCount 만큼을 버퍼의 index 위치에 채운다.
        /// </summary>
        private void __puts(int index, byte[] src, int srcOffset, int byteCount)
        {
            // Callers check the buffer limit first; this copy only adds the array bounds checks
            // that Array.Copy makes.
            System.Array.Copy(src, srcOffset, mBuffer, index, byteCount);
        }

        /// <summary>
        /// 주어진 바이트의 값을 버퍼에 쓴다.
        /// </summary>
        public void put(byte b)
        {
            // Every put checks limit before writing, so a put rejected here changes neither the
            // bytes nor position.
            if (mLimit < mPosition + 1) throw new IndexOutOfRangeException();

            mBuffer[mPosition] = b;
            ++mPosition;
        }

        /// <summary>
        /// mark + index 위치에 b 바이트 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putAt(int index, byte b)
        {
            // index counts from mark, not position, and position never moves here.
            if (mLimit < mMark + index + 1) throw new IndexOutOfRangeException();

            mBuffer[mMark + index] = b; // 인덱스 연산으로 포인터가 변경 되지 않는다.
        }

        /// <summary>
        /// 주어진 바이트 배열의 값을 버퍼에 쓴다.
        ///  src 배열의 srcOffset 에서 부터 byteCount 만큼을 버퍼에 채운다.
        /// </summary>
        public void put(byte[] src, int srcOffset, int byteCount)
        {
            if (src == null || src.Length < (srcOffset + byteCount)) throw new ArgumentException();

            // Source checks come before the room check, so a null source gives ArgumentException
            // even when the buffer is full.
            if (mLimit < mPosition + byteCount) throw new IndexOutOfRangeException();

            __puts(mPosition, src, srcOffset, byteCount);
            // Position advances only after the copy has succeeded.
            mPosition += byteCount;
        }

        /// <summary>
        /// src 의 srcOffset 부터 byteCount 만큼의 바이트를 버퍼의 mark + index 위치에 쓴다.
        /// </summary>
        public void putAt(int index, byte[] src, int srcOffset, int byteCount)
        {
            if (src == null || src.Length < (srcOffset + byteCount)) throw new ArgumentException();

            if (mLimit < mMark + index + byteCount) throw new IndexOutOfRangeException();

            __puts(mMark + index, src, srcOffset, byteCount);
        }

        /// <summary>
        /// 주어진 바이트의 값을 버퍼에 쓴다.
        /// </summary>
        public void put(byte[] src)
        {
            if (src == null) throw new ArgumentException();

            if (mLimit < mPosition + src.Length) throw new IndexOutOfRangeException();

            __puts(mPosition, src, 0, src.Length);
            mPosition += src.Length;
        }

        /// <summary>
        /// short 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putShort(short value)
        {
            if (mLimit < mPosition + 2) throw new IndexOutOfRangeException();

            // BitConverter uses the machine's byte order (see BitConverter.IsLittleEndian), so
            // this put and the other unsuffixed puts write native order.
            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        ///<summary>
        /// 빅-엔디안으로 short 의 값을 버퍼에 쓴다.
        ///</summary>
        public void putShortBigEndian(short value)
        {
            if (mLimit < mPosition + 2) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            byte[] bes = new byte[bits.Length];
            // Swaps the two native-order bytes; on a little-endian host 0x0102 is written as 01
            // 02.
            bes[0] = bits[1];
            bes[1] = bits[0];

            __puts(mPosition, bes);
            mPosition += bes.Length;
        }

        ///<summary>
        /// ushort 의 값을 버퍼에 쓴다.
        ///</summary>
        public void putUShort(ushort value)
        {
            if (mLimit < mPosition + 2) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        /// <summary>
        /// mark+index 에 ushort 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putUShortAt(int index, ushort value)
        {
            // Writes native order at mark + index without moving position.
            if (mLimit < mMark + index + 2) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mMark + index, bits);
        }

        /// <summary>
        /// int 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putInt(int value)
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        /// <summary>
        /// mark+index 에 int 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putIntAt(int index, int value)
        {
            if (mLimit < mMark + index + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mMark + index, bits);
        }

        /// <summary>
        /// uint 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putUInt(uint value)
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        /// <summary>
        /// long 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putLong(long value)
        {
            if (mLimit < mPosition + 8) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        /// <summary>
        /// float 의 값을 빅-엔디안으로 버퍼에 쓴다.
        /// </summary>
        public void putFloatBigEndian(float value)
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            byte[] bes = new byte[bits.Length];
            // Full four-byte reversal, the same as in putIntBigEndian.
            bes[0] = bits[3];
            bes[1] = bits[2];
            bes[2] = bits[1];
            bes[3] = bits[0];

            __puts(mPosition, bes);
            mPosition += bes.Length;
        }

        ///<summary>
        /// int 의 값을 빅-엔디안으로 버퍼에 쓴다.
        ///</summary>
        public void putIntBigEndian(int value)
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            byte[] bes = new byte[bits.Length];
            // On a little-endian host, 0x01020304 comes from GetBytes as 04 03 02 01 and is
            // reversed here to 01 02 03 04.
            bes[0] = bits[3];
            bes[1] = bits[2];
            bes[2] = bits[1];
            bes[3] = bits[0];

            __puts(mPosition, bes);
            mPosition += bes.Length;
        }

        /// <summary>
        /// float 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putFloat(float value)
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }

        /// <summary>
        /// double 의 값을 버퍼에 쓴다.
        /// </summary>
        public void putDouble(double value)
        {
            if (mLimit < mPosition + 8) throw new IndexOutOfRangeException();

            byte[] bits = System.BitConverter.GetBytes(value);

            __puts(mPosition, bits);
            mPosition += bits.Length;
        }
        #endregion

        #region 데이터 읽기

        /// <summary>
        /// 일바이트 데이터의 값을 읽는다.
        /// </summary>
        public byte get()
        {
            if (mLimit < mPosition + 1) throw new IndexOutOfRangeException();

            // Reads stop at limit, not capacity, so bytes past limit stay unread until limit
            // moves.
            byte b = mBuffer[mPosition];

            ++mPosition;

            return b;
        }

        /// <summary>
        /// mark + index 위치의 일바이트 데이터의 값을 읽는다.
        /// </summary>
        public byte getAt(int index)
        {
            // The mark-relative bound is limit, as for the sequential reads; position is neither
            // consulted nor changed.
            if (mLimit < mMark + index + 1) throw new IndexOutOfRangeException();

            return mBuffer[mMark + index];
        }

        /// <summary>
        /// 버퍼의 index 위치에서 바이트의 값을 읽는다.
        /// 전해진 바이트 배열에 바이트의 값을 복사한다.
        /// </summary>
        private void __gets(int index, byte[] dst)
        {
            __gets(index, dst, 0, dst.Length);
        }

        /// <summary>
        /// 버퍼의 index 위치에서 바이트의 값을 읽는다.
        /// 전해진 바이트 배열에 byteCount 만큼의 바이트 값을 dstOffset 지시 위치에서 부터 채운다.
        /// </summary>
        private void __gets(int index, byte[] dst, int dstOffset, int byteCount)
        {
            System.Array.Copy(mBuffer, index, dst, dstOffset, byteCount);
        }

        /// <summary>
        /// 포인터(position) 에서 바이트의 값을 읽는다.
        /// dst 바이트 배열에 byteCount 만큼의 바이트 값을 dstOffset 지시 위치에서 부터 채운다.
        /// </summary>
        public void get(byte[] dst, int dstOffset, int byteCount)
        {
            // A zero byteCount copies nothing and leaves position unchanged.
            if (dst == null || dst.Length < (dstOffset + byteCount)) throw new ArgumentException();

            if (mLimit < mPosition + byteCount) throw new IndexOutOfRangeException();

            __gets(mPosition, dst, dstOffset, byteCount);
            mPosition += byteCount;
        }

        /// <summary>
        /// mark + index 위치에 바이트의 값를 읽는다.
        /// dst 바이트 배열에 byteCount 만큼의 바이트 값을 dstOffset 지시 위치에서 부터 채운다.
        /// </summary>
        public void getAt(int index, byte[] dst, int dstOffset, int byteCount)
        {
            if (dst == null || dst.Length < (dstOffset + byteCount)) throw new ArgumentException();

            if (mLimit < mMark + index + byteCount) throw new IndexOutOfRangeException();

            __gets(mMark + index, dst, dstOffset, byteCount);
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 short 값로 반환한다.
        /// </summary>
        public short getShort()
        {
            if (mLimit < mPosition + 2) throw new IndexOutOfRangeException();

            // Reads native byte order, matching putShort. Data written by putShortBigEndian reads
            // back byte-swapped on a little-endian host.
            short v = System.BitConverter.ToInt16(mBuffer, mPosition);

            mPosition += 2;

            return v;
        }

        /// <summary>
        /// mark + index 위치의 값을 short 로 반환한다.
        /// </summary>
        public short getShortAt(int index)
        {
            if (mLimit < mMark + index + 2) throw new IndexOutOfRangeException();

            short v = System.BitConverter.ToInt16(mBuffer, mMark + index);

            return v;
        }

        ///<summary>
        ///바이트 버퍼로 부터 포인터(position) 의 값을 읽어 ushort 값로 반환한다.
        ///</summary>
        public ushort getUShort()
        {
            if (mLimit < mPosition + 2) throw new IndexOutOfRangeException();

            ushort v = System.BitConverter.ToUInt16(mBuffer, mPosition);

            mPosition += 2;

            return v;
        }

        ///<summary>
        ///바이트 버퍼로 부터 mark + index 위치에 값을 읽어 ushort 로 반환한다.
        ///</summary>
        public ushort getUShortAt(int index)
        {
            if (mLimit < mMark + index + 2) throw new IndexOutOfRangeException();

            ushort v = System.BitConverter.ToUInt16(mBuffer, mMark + index);

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 int 값로 반환한다.
        /// </summary>
        public int getInt()
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            int v = System.BitConverter.ToInt32(mBuffer, mPosition);

            mPosition += 4;

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 빅-앤디안으로 읽어 int 값로 반환한다.
        /// </summary>
        public int getIntAsBigEndian()
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            // The bytes are reversed into a temporary array because BitConverter reads native
            // order: 00 00 01 00 at position gives 256 on a little-endian host.
            byte[] _p_ = {
                             mBuffer[mPosition + 3],
                             mBuffer[mPosition + 2],
                             mBuffer[mPosition + 1],
                             mBuffer[mPosition + 0]
                         };

            int v = System.BitConverter.ToInt32(_p_, 0);

            mPosition += 4;

            return v;
        }

        /// <summary>
        /// mark + index 위치의 값을 int 로 반환한다.
        /// </summary>
        public int getIntAt(int index)
        {
            if (mLimit < mMark + index + 4) throw new IndexOutOfRangeException();

            int v = System.BitConverter.ToInt32(mBuffer, mMark + index);

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 uint 값로 반환한다.
        /// </summary>
        public uint getUInt()
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            uint v = System.BitConverter.ToUInt32(mBuffer, mPosition);

            mPosition += 4;

            return v;
        }

        /// <summary>
        /// mark + index 위치의 값을 uint 로 반환한다.
        /// </summary>
        public uint getUIntAt(int index)
        {
            if (mLimit < mMark + index + 4) throw new IndexOutOfRangeException();

            uint v = System.BitConverter.ToUInt32(mBuffer, mMark + index);

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 long 값로 반환한다.
        /// </summary>
        public long getLong()
        {
            if (mLimit < mPosition + 8) throw new IndexOutOfRangeException();

            long v = System.BitConverter.ToInt64(mBuffer, mPosition);

            mPosition += 8;

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 float 값로 반환한다.
        /// </summary>
        public float getFloat()
        {
            if (mLimit < mPosition + 4) throw new IndexOutOfRangeException();

            float v = System.BitConverter.ToSingle(mBuffer, mPosition);

            mPosition += 4;

            return v;
        }

        /// <summary>
        /// (mark + index) 위치의 값을 float 값로 반환한다.
        /// </summary>
        public float getFloatAt(int index)
        {
            if (mLimit < mMark + index + 4) throw new IndexOutOfRangeException();

            float v = System.BitConverter.ToSingle(mBuffer, mMark + index);

            return v;
        }

        /// <summary>
        /// 바이트 버퍼로 부터 포인터(position) 의 값을 읽어 double 값로 반환한다.
        /// </summary>
        public double getDouble()
        {
            if (mLimit < mPosition + 8) throw new IndexOutOfRangeException();

            double v = System.BitConverter.ToDouble(mBuffer, mPosition);

            mPosition += 8;

            return v;
        }
        #endregion
    }
}
