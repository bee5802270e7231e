using System;
using System.Collections.Generic;
using System.Text;

namespace com.bridara.common
{
    /// <summary>
    /// 배열 유틸
    /// </summary>
    public partial class ArrayUtil
    {
        #region 요소 검색

        /// <summary>
        /// 요소의 위치를 찾는다.
        /// </summary>
        public static int indexOf<T>(T[] array, T value)
        {
            // Searches the whole array; a null array throws here when its Length is read.
            return indexOf<T>(array, 0, array.Length, value);
        }

        /// <summary>
        /// 지정 범위 [si, ei) 내 요소의 위치를 찾는다. 찾지 못 하면 -1, 인자가 비정상 이면 -2.
        /// </summary>
        public static int indexOf<T>(T[] array, int si, int ei, T value)
        {
            if (array == null || si < 0 || ei < 0 || ei < si || array.Length < ei) return -2;

            for (int i = si; i < ei; i++) if (EqualityComparer<T>.Default.Equals(array[i], value)) return i;

            return -1;
        }

        /// <summary>
        /// 지정 범위내 요소를 찾아 Null 이 아닌 이면 요소의 위치를 반환 한다.
        /// <para>
        /// 찾지 못 할 경우 -1 을 반환한다.<br />
        /// 인자가 비정상 일 경우 -2 을 반환한다.
        /// </para>
        /// </summary>
        public static int indexOfNotNull<T>(T[] array, int si, int ei)
        {
            // The range is half-open [si, ei), so si == ei is a valid empty range and yields -1.
            // The value -2 keeps bad arguments apart from "not found".
            if (array == null || si < 0 || ei < 0 || ei < si || array.Length < ei) return -2;

            // For non-nullable value types every element compares unequal to null, so any
            // non-empty range returns si.
            for (int i = si; i < ei; i++) if (array[i] != null) return i;

            return -1;
        }

        /// <summary>
        /// 요소가 포함 되었는지 검사.
        /// </summary>
        public static bool contains<T>(T[] array, T value)
        {
            return 0 <= indexOf<T>(array, 0, array.Length, value);
        }

        #endregion

        #region 요소 조작

        /// <summary>
        /// 요소 채우기.
        /// </summary>
        public static void fill<T>(T[] array, int si, int ei, T value)
        {
            // Same half-open range as indexOfNotNull; si == ei writes nothing.
            if (array == null || si < 0 || ei < 0 || ei < si || array.Length < ei) throw new ArgumentException();

            for (int i = si; i < ei; i++) array[i] = value;
        }

        /// <summary>
        /// 요소 채우기.
        /// </summary>
        public static void fill<T>(T[] array, T value)
        {
            fill<T>(array, 0, array.Length, value);
        }

        /// <summary>
        /// 2차원 배열의 요소 채우기.
        /// </summary>
        public static void fill<T>(T[,] array, T value)
        {
            int len_0 = array.GetLength(0);
            int len_1 = array.GetLength(1);

            // An empty dimension leaves the array untouched.
            for (int i = 0; i < len_0; i++)
                for (int j = 0; j < len_1; j++)
                    array[i, j] = value;
        }

        /// <summary>
        /// 산술 연산.
        /// 합계.
        /// </summary>
        public static int sum(int[] arr)
        {
            int sum = 0;

            for (int i = 0; i < arr.Length; i++)
            {
                // With checked, an overflow throws OverflowException, e.g. {int.MaxValue, 1}. An
                // empty array sums to 0.
                checked { sum += arr[i]; } // 오버플로 시 예외를 발생 시킨다.
            }

            return sum;
        }

        /// <summary>
        /// 산술 연산.
        /// 합계.
        /// </summary>
        public static float sum(float[] arr)
        {
            float sum = 0f;

            // Float addition is unchecked: an overflow gives infinity, and a NaN element makes the
            // result NaN.
            for (int i = 0; i < arr.Length; i++) { sum += arr[i]; }

            return sum;
        }

        #endregion

        #region 비교
        /// <summary>
        /// 두 배열의 값 비교.
        /// </summary>
        public static bool equals(byte[] arr1, byte[] arr2)
        {
            // Two null arrays compare unequal here, while the generic overload returns true for
            // them.
            if (arr1 == null || arr2 == null) return false;

            if (arr1.Length != arr2.Length) return false;

            for (int i = 0; i < arr1.Length; i++) if (arr1[i] != arr2[i]) return false;

            return true;
        }

        public static bool equals<T>(T[] array_A, T[] array_B)
        {
            // 배열의 레퍼런스가 같으면 동일.
            if (object.ReferenceEquals(array_A, array_B)) return true;

            // 널 또는 길이가 다르면 불일치.
            if (array_A == null || array_B == null || array_A.Length != array_B.Length) return false;

            return __equals(array_A, 0, array_B, 0, array_A.Length);
        }

        /// <summary>
        /// 지정 인덱스부터 지정만큼의 값 요소를 비교.
        /// </summary>
        public static bool equals<T>(T[] array_A, int offset_A, T[] array_B, int offset_B, int length)
        {
            // A zero length is rejected rather than treated as equal. A null array throws when its
            // Length is read.
            if (offset_A < 0 || offset_B < 0 || length <= 0 ||
                array_A.Length < (offset_A + length) || array_B.Length < (offset_B + length))
            {
                throw new ArgumentException();
            }

            return __equals(array_A, offset_A, array_B, offset_B, length);
        }

        /// <summary>
        /// 지정 인덱스부터 지정만큼의 값 요소를 비교.
        /// </summary>
        private static bool __equals<T>(T[] array_A, int offset_A, T[] array_B, int offset_B, int length)
        {
            // The default comparer handles null elements and uses IEquatable<T> when T implements
            // it.
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;

            for (int i = 0; i < length; i++)
            {
                // 요소 중 다른 것이 있으면 불일치.
                if (!comparer.Equals(array_A[offset_A + i], array_B[offset_B + i])) return false;
            }

            return true;
        }
        #endregion

        #region 연결

        /// <summary>
        /// 문자열 배열의 요소 사이에 지정한 구분자(deliminator)를 넣어 연결한 문자열을 리턴.
        /// </summary>
        public static String concat(String[] array, String deliminator)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string str in array)
            {
                // The delimiter depends on the builder's length, not the element index, so leading
                // empty or null elements add no delimiter: {"", "a"} with "," gives "a".
                if (0 < sb.Length) sb.Append(deliminator);

                sb.Append(str);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 문자열 배열의 요소 사이에 지정한 구분자(deliminator)를 넣어 연결하고
        /// 앞에 prefix, 뒤에 postfix 를 붙여 리턴.
        /// </summary>
        public static string concat(string[] array, string prefix, string deliminator, string postfix)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string str in array)
            {
                if (0 < sb.Length) sb.Append(deliminator);

                sb.Append(str);
            }

            // The prefix is inserted only after the loop. If it were in the builder earlier, the
            // first element would get a delimiter.
            sb.Insert(0, prefix);
            sb.Append(postfix);

            return sb.ToString();
        }
        #endregion
    }
}
